// Fixed numbers the story and date screens share.
public class GameVariable {
	public const int GIRL_ITEM_POSITION = 3;	// item slots: hair, clothes, accessory
	public const int DATE_START_END_VALUE = 10;	// `end` of the last row of a table
	public const int CHARACTER_TIMER_ANI_ON = 5;
	public const int CHARACTER_TIMER_ANI_OFF = 6;
}
