using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("Game.Tests.ByName", "Game.Tests")]
[assembly: TestCaseOrderer("Game.Tests.ByName", "Game.Tests")]

namespace Game.Tests
{
    /// <summary>
    /// The game keeps static state that outlives a test's new world, as it would live on in one
    /// process: the tests run in one order, by name, so that every run meets the same state.
    /// </summary>
    public sealed class ByName : ITestCollectionOrderer, ITestCaseOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName, System.StringComparer.Ordinal);
        }

        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.DisplayName, System.StringComparer.Ordinal);
        }
    }
}
