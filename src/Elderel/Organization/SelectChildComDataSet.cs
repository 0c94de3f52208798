/*
 * Configures SelectChildCateBaseDataSet to pick child organizations from SYS_ORGANIZATION, linking
 * children through ORG_PARENT_ID and loading the listed fields.
 */
using System.Data;
using Elderel.Library2.Data;
using Elderel.Organization.Inf;

namespace Elderel.Organization
{
	#region SelectChildComDataSet 选择下级组织机构DataSet（SelectChildComDataSet）
	[DataSet("SelectChildOrg", Description = "选择下级机构", Author = "Developer1",  CreateDate="2003-11-3")]
	public class SelectChildComDataSet : SelectChildCateBaseDataSet
	{
	    public const string CLASS_ALIAS_NAME = "SelectChildOrg";

		//写构造函数
		public SelectChildComDataSet():base()
		{
			this.TableName = "SYS_ORGANIZATION";
			this.FieldNames = "ORG_ID,ORG_NAME,ORG_CODE,ORG_PARENT_ID,ORG_LEVEL,ORG_LAYER";
			this.ParentIDField = "ORG_PARENT_ID";
		}
	}
	#endregion
}
