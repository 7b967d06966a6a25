/*
 * Starts a CAS sign-on, optionally building the result through a redirect handler.
 */
using System.Threading.Tasks;

namespace SolmeTix.CasAuth.Core
{
	public interface ICasService
	{
		Task<AuthResult> MakeAuth (string casUrl, string serviceUrl, IWebRedirectHandler redirectHandler = null);
	}
}
