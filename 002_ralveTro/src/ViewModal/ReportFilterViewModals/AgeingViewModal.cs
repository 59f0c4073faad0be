/*
 * A menu view model whose selection stores the chosen title in GeneralUrls.GetSelectedItem and
 * then runs HandleSelectedItem; ShowCommand calls DisplayInvalidLoginPrompt.
 */
using System;
using System.Windows.Input;
using ralveTro.Utils;
using Xamarin.Forms;

namespace ralveTro.ViewModal.ReportFilterViewModals
{
    class AgeingViewModal : MenuViewModal
    {
        public bool HideBackDrop { get; set; }

        public Action DisplayInvalidLoginPrompt;

        public ICommand ShowCommand { get; protected set; }

        private CommonMenu selectedMenuItem;
        public CommonMenu SelectedMenuItem
        {
            get { return selectedMenuItem; }
            set
            {
                selectedMenuItem = value;
                // A null selection is stored but runs nothing, and GetSelectedItem keeps the last
                // title.
                if (value != null)
                {
                    GeneralUrls.GetSelectedItem = value.Title;
                    HandleSelectedItem();
                }
            }
        }

        public AgeingViewModal()
        {
            // The ?. makes the command a no-op while no action is assigned.
            ShowCommand = new Command(() => DisplayInvalidLoginPrompt?.Invoke());
        }
    }
}
