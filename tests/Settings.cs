// The game code keeps static state (PlayerData.IsPlaying, the RagdollHelper list, events), so the
// tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
