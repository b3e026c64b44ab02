/*
 * Uses reflection to check that each History_ class in the tool's assembly keeps its Revision,
 * Date, Fixes_DE and Fixes_ENG fields at one count, so an index taken from Revision is valid in
 * all four lists.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using Xunit;

namespace UpdateTool.Tests
{
    public class HistoryTests
    {
        // FillHistoryTable reads Date[i], Fixes_DE[i] and Fixes_ENG[i] with Revision's index.
        [Fact]
        public void EveryHistoryHoldsFourListsOfOneLength()
        {
            Assembly assembly = typeof(History_Logik).Assembly;
            System.Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // Under Mono the WPF types can't load; the history classes can.
                types = e.Types.Where(t => t != null).ToArray();
            }
            var histories = types.Where(t => t.Name.StartsWith("History_")).ToList();
            // The number of history classes is fixed at 23, so adding or removing one makes this
            // assertion fail.
            Assert.Equal(23, histories.Count);
            foreach (System.Type type in histories)
            {
                // Each class needs a public parameterless constructor and public fields with these
                // four names, each of them an ICollection.
                object history = System.Activator.CreateInstance(type);
                int[] lengths = new[] { "Revision", "Date", "Fixes_DE", "Fixes_ENG" }
                    .Select(name => ((ICollection)type.GetField(name).GetValue(history)).Count).ToArray();
                Assert.True(lengths.All(n => n == lengths[0]), type.Name + ": " + string.Join(", ", lengths));
            }
        }
    }
}
