/*
 * Registers the iOS CAS service with the composition batch, so each resolution of ICasService
 * creates a new CasAuthService.
 */
using System.Composition;
using SolmeTix.CasAuth.Core;
using SolmeTix.CasAuth.iOS.Implementation;
using SolmeTix.iOS;
using SolmeTix.SystemExtensions;

namespace SolmeTix.CasAuth.iOS
{
	public class CasAuthModule : Module
	{
		public override void RegisterServices (ICompositionBatch batch)
		{
			batch.Register<ICasService> (() => new CasAuthService ());
		}
	}
}
