using System;
using System.Collections.Generic;
using Xunit;

// DataPaser loads each table (the file its arguments name) into DataInfo.
public class DataTablesTest : GameTest
{
	static DataPaser paser { get { return DataPaser.Instance; } }

	// Runs one DataPaser call and returns the dialog rows it left in DataInfo, checking the table form:
	// row 0 a dummy, idx equal to the position, only the last row with end 10.
	static List<DialogTable> dialog(Action load)
	{
		DataInfo.Instance.setDialogTableList(new List<DialogTable>());
		load();
		List<DialogTable> rows = DataInfo.Instance.getDialogTableList();
		Assert.True(rows.Count > 2);
		Assert.Equal("", rows[0].line_0);
		for (int i = 0; i < rows.Count; i++)
		{
			Assert.Equal(i, rows[i].idx);
			Assert.Equal(i == rows.Count - 1, rows[i].end == 10);
		}
		return rows;
	}

	[Fact]
	public void each_dialog_call_loads_the_file_its_arguments_name_with_its_fields()
	{
		Assert.Equal("prologue_symbol_1", dialog(() => paser.getPrologueXMLTable())[1].symbol_img);
		Assert.Equal("bgm_school", dialog(() => paser.getDataXMLTable("episode", 1))[1].bgm);
		Assert.Equal("date_illust_00", dialog(() => paser.getDataXMLTable("date", 0))[3].illust);
		// the hidden story and the normal ending ignore the number
		Assert.Equal("bgm_hidden", dialog(() => paser.getDataXMLTable("hidden_story", 7))[1].bgm);
		Assert.Equal("ending_illust_00", dialog(() => paser.getEndingData(0, true))[3].illust);
		Assert.Equal("The year is over already.", dialog(() => paser.getEndingData(2, false))[1].line_0);
		Assert.Equal("Show me what your magic can do.", dialog(() => paser.getMagicTestData(1))[1].line_0);
		Assert.Equal("bg_school_gate", dialog(() => paser.getDateStartData(0))[1].background);

		// a name the parser does not know, or a number without a file, loads nothing
		paser.getDataXMLTable("story", 1);
		Assert.Empty(DataInfo.Instance.getDialogTableList());
		paser.getMagicTestData(99);
		Assert.Empty(DataInfo.Instance.getDialogTableList());

		// every table number the code can ask for, in both languages Main selects
		foreach (string language in new[] { "TW", "CH" })
		{
			Localization.language = language;
			dialog(() => paser.getPrologueXMLTable());
			dialog(() => paser.getDataXMLTable("hidden_story", 0));
			dialog(() => paser.getEndingData(4, false));
			for (int n = 1; n <= 18; n++) dialog(() => paser.getDataXMLTable("episode", n));
			for (int n = 0; n <= 5; n++) dialog(() => paser.getDataXMLTable("date", n));
			for (int n = 0; n <= 2; n++)
			{
				dialog(() => paser.getDateStartData(n));
				dialog(() => paser.getMagicTestData(n));
				dialog(() => paser.getEndingData(n, true));
			}
			foreach (int n in new[] { 0, 1, 5 })
			{
				paser.getSkinShipData(n);
				Assert.NotEmpty(DataInfo.Instance.getSkinShipDataList());
			}
			foreach (int set in new[] { 1, 2, 3 })
			{
				paser.getSkinShipBtnData(set);
				Assert.NotEmpty(DataInfo.Instance.getSkinShipBtnDataList());
			}
		}
	}
}
