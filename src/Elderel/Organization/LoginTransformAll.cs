/*
 * Transformer for the login page that reads its resources from the given assembly file under the
 * TransformRes source. Only the Clip position is pointed at the LoginHtml resource; other
 * positions keep the name the caller passed in.
 */
using Elderel.Library2.Xml;
using Elderel.Library2.Data;

namespace Elderel.Organization
{
	public class LoginTransformAll : BaseTransformAll
	{
		public LoginTransformAll(string assemblyFile) : base()
		{
			AssemblyFile = assemblyFile;
			AssemblySource = "TransformRes";
		}

		protected override void InitializeData()
		{
		}

		protected override void GetResourceName(TransformPos flags, ref string resourceName)
		{
			if (flags == TransformPos.Clip)
				resourceName = "LoginHtml";
		}
	}
}
