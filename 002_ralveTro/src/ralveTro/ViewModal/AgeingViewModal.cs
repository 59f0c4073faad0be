using System;

namespace ralveTro.ViewModal.ReportFilterViewModals
{
    class AgeingViewModal
    {
        public bool HideBackDrop { get; set; }

        public Action DisplayInvalidLoginPrompt;
    }
}
