// Namespaces that the app's files import and that hold none of its types.
namespace ralveTro.Business_Logic_Layer { }
namespace ralveTro.Context { }
namespace ralveTro.Data { }
namespace ralveTro.Models { }
namespace ralveTro.Modal.ReportModals { }
namespace ralveTro.Modal.TransTable { }
namespace ralveTro.Services { }
namespace ralveTro.ViewModel { }
namespace ralveTro.ViewModels { }
namespace ACR.XForms.SFComboBox { }
