// The Unity namespaces that the game's files import but take nothing from (UnityEngine.UI,
// UnityEngine.SceneManagement, UnityEngine.Events); each needs one type to exist.
namespace UnityEngine.UI
{
	internal static class Namespace { }
}

namespace UnityEngine.SceneManagement
{
	internal static class Namespace { }
}

namespace UnityEngine.Events
{
	internal static class Namespace { }
}
