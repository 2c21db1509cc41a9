namespace Talsalor.ViewModels
{
	/// <summary>
	/// Values are positional; inserting a member shifts every later number.
	/// </summary>
	public enum MenuItem 
	{
		Home =0,
		ChangeAccount,
		Voting,
		PaymentHistory,
		Logout,
		Games,
        SecondWalkthrough,
        Support,
        TroubleTicket,
        ParentTips,
        News
	}
}
