/*
 * Checks that OutputCommon's AddRange appends to a Collection in order and throws
 * NotSupportedException on a read-only wrapper.
 */
using System;
using System.Collections.ObjectModel;
using OutputCommon;
using Xunit;

namespace Slack.Tests
{
	public class OutputCommonTests
	{
		[Fact]
		public void AddRangeAddsToAnyListButRefusesAReadOnlyOne()
		{
			var list = new Collection<int> { 1 };

			list.AddRange(new[] { 2, 3 });

			Assert.Equal(new[] { 1, 2, 3 }, list);
			Assert.Throws<NotSupportedException>(() => new ReadOnlyCollection<int>(list).AddRange(new[] { 4 }));
		}
	}
}
