using System;

namespace SolmeTix.CasAuth.Core
{
	public interface IWebRedirectHandler
	{
		/// <summary>
		/// The result from the service page and its markup (null while loading); null waits.
		/// </summary>
		AuthResult HandleRedirect (Uri url, string content);
	}
}
