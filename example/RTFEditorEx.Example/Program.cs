namespace RTFEditorEx.Example
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Windows;

	#endregion

	/// <summary>
	/// Hosts one RTFBox in a window, with a few words highlighted as keywords.
	/// </summary>
	public static class Program
	{
		private static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase) { "if", "else", "while", "return" };

		[STAThread]
		public static void Main()
		{
			new Application().Run(new Window { Title = "RTFEditorEx", Width = 900, Height = 600, Content = new RTFBox { IsKeyword = Keywords.Contains } });
		}
	}
}
