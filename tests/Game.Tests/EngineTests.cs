using UI.Main;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // The engine stand-in running the project's own behaviours.
    public class EngineTests
    {
        [Fact]
        public void ProjectBehaviourGetsAwakeAndItsCoroutineRuns()
        {
            EngineHost.Reset();
            var holder = new GameObject("Holder").AddComponent<ModelHolder>();
            EngineHost.Frame();
            // The scene would hold the model; the holder's coroutine puts a copy of it under itself.
            Assert.NotNull(holder.model);
            Assert.Equal(2, holder.transform.childCount);
            Assert.Equal("model(Clone)", holder.transform.GetChild(1).name);
        }
    }
}
