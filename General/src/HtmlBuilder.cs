/*
 * Loads an HTML template embedded as the "General.template.htm" resource into a string and lets
 * callers fill it with plain text replacements. SaveToFile then writes the result as UTF-8,
 * blanking the leftover placeholders "String0" through "String5" and "stringnote" first.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;

namespace General
{
	class HtmlBuilder
	{
		private string html;

		public HtmlBuilder()
		{
			LoadTemplate();
		}

		private void LoadTemplate()
		{
			//template.htm
			Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("General.template.htm");
			byte[] bytes = new byte[stream.Length];
			stream.Read(bytes, 0, (int) stream.Length);
			html = Encoding.UTF8.GetString(bytes, 0, (int) stream.Length);
			stream.Close();
		}

		public void SaveToFile(string fileName)
		{
			ReplaceEmtyStrings();

			// FileMode.Create replaces any existing file at this path.
			FileStream fStream = new FileStream(fileName, FileMode.Create, FileAccess.Write);
			Byte[] fileContent = Encoding.UTF8.GetBytes(html);
			fStream.Write(fileContent, 0, fileContent.Length);
			fStream.Close();
		}

		public void Replace(string existingString, string newString)
		{
			html = html.Replace(existingString, newString);
		}

		private void ReplaceEmtyStrings()
		{
			// Covers the placeholders String0 through String5.
			for(int i = 0; i < 6; i++)
			{
				Replace("String" + i, "");
			}
			Replace("stringnote", "");
		}
	}
}
