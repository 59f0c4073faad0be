// Namespaces that the app's files import and that hold none of its types.
namespace ralveTro.Business_Logic_Layer { }
