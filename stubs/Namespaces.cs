// Stands in for the Unity namespaces that src/ names in `using` and takes nothing from.
namespace UnityEngine.Networking { }
namespace UnityEngineInternal { }
