// Stand-in for the engine's namespace: three shared protocol files name it in a using and use
// nothing from it; the server has no engine.
namespace UnityEngine
{
}
