/*
 * Exposes the package version as a compile-time constant.
 */
namespace SolmeTix.CasAuth.iOS
{
    public static class ProjectMetadata
    {
		/// <summary>
		/// Const: other assemblies embed this value until they recompile.
		/// </summary>
		public const string Version = "2.0.3";
	}
}
