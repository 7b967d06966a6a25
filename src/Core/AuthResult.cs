namespace SolmeTix.CasAuth.Core
{
	/// <summary>
	/// The outcome of a sign-on: the service ticket, or a cancellation.
	/// </summary>
	public class AuthResult
	{
		public string Ticket { get; set; }

		public bool IsCancelled { get; set; }
	}
}
