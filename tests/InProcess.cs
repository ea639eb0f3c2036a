using Xunit;

/// <summary>Tests that drive the engine stand-in inside the test process share its static state, so they run one at a time.</summary>
[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcess
{
}
