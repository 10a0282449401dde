using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

// B2: DataPaser loads each table (the file its arguments name) into DataInfo; and the localization file.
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
		// episode N: fields parsed into DialogTable, unset ones at their defaults, names as the localization gives them
		List<DialogTable> ep = dialog(() => paser.getDataXMLTable("episode", 1));
		Assert.Equal(Localization.Get("SAEBOM"), ep[1].character);
		Assert.Equal(Localization.Get("TEARIM"), ep[2].name);
		Assert.Equal(Localization.Get("TARO"), ep[5].character);
		Assert.Equal(new object[] { "bg_classroom", "bgm_school", "g1_a_2", 0, -1, -1, -1, -1, -1 },
			new object[] { ep[1].background, ep[1].bgm, ep[1].face_0, ep[1].chrPos, ep[1].ani, ep[1].tag_type, ep[1].line_param_0, ep[1].skill_no, ep[1].end });
		Assert.Equal(new[] { 5, 2 }, new[] { ep[2].ani, ep[2].chrPos });
		DialogTable choice = ep[3];
		Assert.Equal(new object[] { "It has no name on it.", "Then sit next to me.", 0, 0, 5, 2, 3 },
			new object[] { choice.line_1, choice.line_2, choice.tag_type, choice.line_param_0, choice.favorPoint_0, choice.favorPoint_1, choice.favorPoint_2 });
		Assert.Equal(new[] { "b1_3", "b1_4" }, new[] { ep[4].face_1, ep[4].face_2 });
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

	[Fact]
	public void skinship_tables_parse_and_buttons_keep_one_mans_rows()
	{
		paser.getSkinShipData(0);
		List<SkinShipData> ments = DataInfo.Instance.getSkinShipDataList();
		Assert.Equal(Enumerable.Range(1, 5), ments.Select(m => m.touch_point).Distinct());
		SkinShipData first = ments[0];
		Assert.Equal(new object[] { 1, 1, Localization.Get("TEARIM"), "Hey! That tickles.", "v_taerim_1_1" },
			new object[] { first.touch_point, first.select_group, first.name, first.ment, first.voice });

		paser.getSkinShipBtnData(1);
		List<SkinShipBtnData> btns = DataInfo.Instance.getSkinShipBtnDataList();
		Assert.All(btns, b => Assert.Equal(1, b.menNo));
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, btns.Select(b => b.btnNo));
		Assert.Equal(new[] { -110f, 160f }, new[] { btns[0].x, btns[0].y });
		paser.getSkinShipBtnData(9);
		Assert.Empty(DataInfo.Instance.getSkinShipBtnDataList());
	}

	[Fact]
	public void localization_gives_each_languages_text_after_reload_and_the_key_when_missing()
	{
		Localization.language = "CH";
		Localization.Reload();
		Assert.Equal("Saebom [CH]", Localization.Get("SAEBOM"));
		Assert.Equal("You got 300 hearts! [CH]", string.Format(Localization.Get("GET_HEART"), 300));
		Localization.language = "TW";
		Localization.Reload();
		Assert.Equal("Saebom", Localization.Get("SAEBOM"));
		Assert.Equal("You got 300 hearts!", string.Format(Localization.Get("GET_HEART"), 300));
		Assert.Equal("NO_SUCH_KEY", Localization.Get("NO_SUCH_KEY"));
	}
}
