// Stand-in for TempsSpeedPosLocate: the shortcut settings screen imports this namespace and uses
// nothing from it.
namespace TempsSpeedPosLocate { internal class _P {} }
