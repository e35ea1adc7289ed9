namespace Welririx.CDR
{
	/// <summary>
	/// The buttons of a CDR navigation bar, by position.
	/// </summary>
	public enum CdrNavigationItem
	{
		/// <summary>
		/// The values are bar positions: Save 0, Cancel 1. Reordering them moves the buttons.
		/// </summary>
		Save,
		Cancel
	}

	/// <summary>
	/// The access ids of the CDR set-up menu commands.
	/// </summary>
	public static class ResourceID
	{
		/// <summary>
		/// The ids are not consecutive, so each must be looked up by name, never computed.
		/// </summary>
		public const int AESS_ADD_FEE_TYPE_MENU_TEXT = 1755;
		public const int AESS_OPEN_FEE_TYPE_MENU_TEXT = 1756;
		public const int AESS_DELETE_FEE_TYPE_MENU_TEXT = 1757;
		public const int AESS_ADD_FEE_GROUP_MENU_TEXT = 1759;
		public const int AESS_OPEN_FEE_GROUP_MENU_TEXT = 1760;
		public const int AESS_DELETE_FEE_GROUP_MENU_TEXT = 1761;
	}
}
