// Text of the game: TsvFileReader and CommonLocalizer over TsvData/TryBitRunText.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

namespace TryBitRun.Tests {
	/// <summary>
	/// Tests the text layer: TsvFileReader parsing a temporary tab-separated file under a swapped
	/// Resources root, and CommonLocalizer looking up text by category, item and page in the
	/// language chosen from the current UI culture. InCulture switches CurrentUICulture, re-runs
	/// localizeCountryName so the lookups use that language, and in its finally block restores
	/// both, so a test that changes culture does not affect the tests after it.
	/// </summary>
	public class TextTests {
		const string NotFound = "★★★Text not found.★★★";

		static void InCulture(string name, System.Action act)
		{
			CultureInfo old = CultureInfo.CurrentUICulture;
			CultureInfo.CurrentUICulture = new CultureInfo(name);
			CommonLocalizer.localizeCountryName();
			try { act(); } finally { CultureInfo.CurrentUICulture = old; CommonLocalizer.localizeCountryName(); }
		}

		[Fact]
		public void TsvReaderSplitsTabsTrimsCellsAndReplacesTheList()
		{
			// The GUID with no dashes gives each run its own folder, so runs never share or
			// overwrite the table file.
			string root = Path.Combine(Path.GetTempPath(), "trybit-tsv-" + System.Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(root, "TsvData"));
			// Worked case: "a\t b \t" splits into three cells, "a", "b" and an empty last cell, so
			// cells are trimmed and the trailing tab keeps its cell; the final newline adds no
			// third row.
			File.WriteAllText(Path.Combine(root, "TsvData", "Table.txt"), "a\t b \t\nsecond line\n");
			string old = Resources.RootPath;
			try {
				EngineLoop.Reset();
				Resources.RootPath = root;
				// The list starts with a stale row so the two-row assert shows that readTsvFile
				// replaces the contents instead of appending to them.
				List<List<string>> rows = new List<List<string>> { new List<string> { "stale" } };
				new TsvFileReader().readTsvFile("Table", ref rows);
				Assert.Equal(2, rows.Count);
				Assert.Equal(new[] { "a", "b", "" }, rows[0]);
				Assert.Equal(new[] { "second line" }, rows[1]);
			} finally {
				Resources.RootPath = old;
				EngineLoop.Reset();
				Directory.Delete(root, true);
			}
		}

		[Fact]
		public void PagesRefRowsAndMissingText()
		{
			InCulture("en-US", () => {
				Assert.Equal("ENG", CommonLocalizer.localizeCountryName());
				// STAGE001/START has four pages; a category with no rows for that stage counts 0
				// instead of failing.
				Assert.Equal(4, CommonLocalizer.getCategoryItemCount("STAGE001", "START"));
				Assert.Equal(0, CommonLocalizer.getCategoryItemCount("STAGE006", "COMPUTER"));
				// every story stage opens with its START tutorial, REF rows counted
				for (int n = 1; n <= 15; n++) Assert.True(CommonLocalizer.getCategoryItemCount("STAGE" + n.ToString("000"), "START") > 0);
				Assert.NotEqual(CommonLocalizer.getText("STAGE001", "START", 0), CommonLocalizer.getText("STAGE001", "START", 1));
				// the header is a comment row, not text
				Assert.Equal(NotFound, CommonLocalizer.getText("#", "Item", 0));
				// An index past the last page (9 against four) returns the NotFound marker rather
				// than throwing.
				Assert.Equal(NotFound, CommonLocalizer.getText("STAGE001", "START", 9));

				// a REF row gives the text and the macro of the row it points at
				string macro = string.Empty;
				string text = CommonLocalizer.getText("STAGE007", "BALL", 0, ref macro);
				string macro2 = string.Empty;
				Assert.Equal(CommonLocalizer.getText("STAGE002", "BALL", 0, ref macro2), text);
				Assert.Equal("WARN_BALL", macro);
				// STAGE015/GOAL page 1 matches STAGE006's, so REF rows resolve to the same text
				// across stages.
				Assert.Equal(CommonLocalizer.getText("STAGE006", "GOAL", 1), CommonLocalizer.getText("STAGE015", "GOAL", 1));
			});
		}

		[Fact]
		public void LanguageFollowsTheSystemLanguage()
		{
			string english = null;
			InCulture("en-GB", () => english = CommonLocalizer.getText("STAGE001", "GOAL", 0));
			InCulture("ja-JP", () => {
				Assert.Equal("JPN", CommonLocalizer.localizeCountryName());
				Assert.NotEqual(english, CommonLocalizer.getText("STAGE001", "GOAL", 0));
			});
			InCulture("nl-NL", () => Assert.Equal("ENG", CommonLocalizer.localizeCountryName()));
		}
	}
}
