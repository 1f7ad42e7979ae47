// Stand-in for HSUCF.Core (the host's plug-in framework, not available here): the arguments of
// a plug-in operation such as closing; Cancel vetoes it.
using System.ComponentModel;

namespace HSUCF.Core
{
    public class PluginOperEventArgs : CancelEventArgs
    {
    }
}
