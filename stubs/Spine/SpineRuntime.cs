// Stands in for the Spine runtime types that src/Spine only names (Spine.AtlasPage, Skeleton,
// AnimationState; Spine.Unity.SkeletonDataAsset, MeshGenerator). Nothing calls them.
namespace Spine
{
    public class AtlasPage { }
    public class Skeleton { }
    public class AnimationState { }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset { }
    public class MeshGenerator { }
}
