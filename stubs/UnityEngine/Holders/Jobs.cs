// Stand-in for the Unity engine (Unity.Jobs): one type so that `using Unity.Jobs;` resolves. Not the real engine.
namespace Unity.Jobs
{
    public partial interface IJob { void Execute(); }
}
