// A stand-in for the VSTA runtime's entry-point interface. RootProCADApplication names it;
// the host's part starts entry classes through ApplicationEntryPoint and calls none of its members.
namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    public interface IEntryPoint
    {
    }
}
