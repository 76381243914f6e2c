/*
 * Holds one column header's id, display text, visibility, index and width, and ToString returns
 * the text.
 */
using System;

namespace LogBrowsersUtils
{
	public struct ColumnHeaderItem
	{
		public string Id;
		public string Text;
		public bool Visible;
		public int Index;
		public int Width;

		public override string ToString()
		{
			return this.Text;
		}
	}
}
