/*
 * Contract for running an async delegate in background mode, with an optional task name.
 */
using System;
using System.Threading.Tasks;

namespace ralveTro.Utils
{
    public interface IBackgroundService
    {
        Task RunCodeInBackgroundMode(Func<Task> action, string name = "MyBackgroundTaskName");
    }
}
