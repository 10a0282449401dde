// The game's shared enums; callers cast them to int to compare with table fields and to index arrays.

// Date numbers: the three men's story dates and the three dates with Saebom's look.
public enum DATE_TARGET {
	DATE_MEN_TAERIM = 0, DATE_MEN_UHA = 1, DATE_GIRL_YEONGJO = 2, DATE_GIRL_UHA = 3, DATE_GIRL_TAERIM = 4, DATE_MEN_YEONGJO = 5,
	DATE_GIRL_HAIR_NUM = 3
}

// DialogTable.ani of a date row.
public enum DATE_ANI { STOP_ANI = 0, BLACK_FADEIN = 1, SHAKE = 2, FOCUS = 3, FADE = 4, LIGHT_LEFT = 5, LIGHT_RIGHT = 6, EYECATCH = 7 }

// DialogTable.tag_type of a date row whose illustration is a touch scene.
public enum DATE_TAG_TYPE { SKINSHIP = 1 }

public enum DATE_MEN_THUMB { TAERIM = 0, YEONGJO = 1, UHA = 2 }

public enum CHARACTER_POSITION { LEFT = 0, CENTER = 1, RIGHT = 2 }

public enum eCHR_POSITION { LEFT = 0, CENTER = 1, RIGHT = 2 }

// Argument of playBlackBg.
public enum PLAY_BLACK_BG { BACKGROUND = 1, SCENE = 2 }

// Entries of Strings.SYMBOL_IMG_BACKGROUND.
public enum ITEM_SYMBOL { EMBLEM = 1, CLIP = 2, PIN = 3 }

public enum GIRL_HAIR { HAIR_1 = 0, HAIR_2 = 1, HAIR_3 = 2, HAIR_4 = 3 }

// Index 0 of ImgDatas.GIRL_CLOTHES is the default dress.
public enum GIRL_FASHION { FASHION_1 = 1, FASHION_2 = 2, FASHION_3 = 3, FASHION_4 = 4 }

public enum GIRL_ACCESSORY { ACCESSORY_1 = 0, ACCESSORY_2 = 1, ACCESSORY_3 = 2, ACCESSORY_4 = 3 }

// Charm points a finished date adds: a man's story date, or a date with Saebom's look.
public enum Charm_Score { STORY = 10, DATE = 5 }

public enum eITEM_TYPE { ACCESSORY_LEN = 3 }

public enum eSOO_BOM_SETTING { _2_POOR = 2, _3_LOVER = 3, _21_MAGIC_UPPER = 21, _22_MAGIC_INTIMATE = 22, _23_MAGIC_ACC = 23 }

// Prologue tag_type values.
public enum eSTORY_TAG_TYPE {
	_8_PEORLOG_ANI_TAEGEUK = 8, _9_PEORLOG_ANI_ACCIDENT_SIDE = 9, _10_PEORLOG_ANI_ACCIDENT_FRONT = 10, _11_PEORLOG_ANI_ACCIDENT_TOP = 11,
	_12_CONTINUE_BG = 12, _13_ANI_PANEL_INTRO = 13, _14_SHOW_ITEM = 14, _15_ANI_PANEL_OUTRO = 15
}

// Prologue ani values.
public enum eSTORY_EFFECT_TYPE { _0_NONE = 0, _1_GLITTER = 1, _2_SCREEN_SHAKE = 2, _3_ANI_PANEL = 3, _4_FADE_IN = 4, _5_MOVE_LEFT = 5, _6_MOVE_RIGHT = 6 }

// Prologue row numbers.
public enum eStoryList { _6_ANI_PANEL_INTRO = 6, _7_ANI_PANEL_SYMBOL = 7, _104_PEORLOG_SAEBOM_DIARY = 104, _117_ANI_PANEL_OUTRO = 117 }
