// Stand-in for the Lunar Mobile Console plug-in: only the type names its two declaration files in src/ refer to.
namespace LunarConsolePlugin
{
    public class CVar { }
}

namespace LunarConsolePluginInternal
{
    public class CAction { }

    public class CRegistry { }
}
