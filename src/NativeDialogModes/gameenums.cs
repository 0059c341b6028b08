/// <summary>
/// Declares three integer-valued enums numbered from zero without gaps, two global and one in
/// NativeDialogModes.
/// </summary>
public enum ClkStatus
{
	none = 0,
	position = 1,
	cannonMove = 2,
	refMove = 3,
	refturn = 4,
}

public enum VicStatus
{
	Lost = 0,
	Win = 1,
	HelpOffer = 2,
	AdOffer = 3,
	AdOfferReject = 4,
	BonusUpcomming = 5,
	AdRefill = 6,
}

namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG = 1,
	}
}
