// Namespaces that files of this project import and of which they use nothing here: three that no
// assembly in the tree declares (SimCentral.Client.WpfView, SimCentral.Client.DataServices.Event and
// SimCentral.Client.DataServices.DataModel.TreeBranchNodes). Declared empty so those usings stand.
namespace SimCentral.Client.WpfView
{
}

namespace SimCentral.Client.DataServices.Event
{
}

namespace SimCentral.Client.DataServices.DataModel.TreeBranchNodes
{
}
