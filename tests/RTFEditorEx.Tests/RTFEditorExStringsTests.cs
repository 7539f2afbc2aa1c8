/*
 * Checks by reflection that every public static string property of RTFEditorExStrings returns the
 * non-empty resource entry named after it, so a missing or misnamed entry fails.
 */
namespace RTFEditorEx.Tests
{
	#region Usings

	using System.Reflection;
	using Xunit;

	#endregion

	public class RTFEditorExStringsTests
	{
		[Fact]
		public void EveryStringReadsTheResourceEntryOfItsOwnName()
		{
			foreach (PropertyInfo property in typeof(RTFEditorExStrings).GetProperties(BindingFlags.Public | BindingFlags.Static))
			{
				if (property.PropertyType != typeof(string))
					continue;

				string? entry = RTFEditorExStrings.ResourceManager.GetString(property.Name);
				Assert.False(string.IsNullOrEmpty(entry), property.Name);
				Assert.Equal(entry, property.GetValue(null));
			}
		}
	}
}
