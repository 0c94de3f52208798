/*
 * Reads and writes organization records and their city links through SubSonic's generated
 * Organization and OrganizationControlCity classes. Selects, updates and deletes use Query
 * objects, while city lists, merging, moving and rights lookups go through the generated
 * stored-procedure wrappers in SPs. The class holds no state, so every method builds its own query
 * or call and runs it at once. Most reads return DataSets; GetSingleOrganization returns a loaded
 * record or null. SetCityData runs its private delete helper first, so a save replaces an
 * organization's city links instead of adding to them.
 */
using System;
using System.Collections.Generic;
using SubSonic;
using System.Data;
using SubSonic.Generated;

namespace Organization
{
    public class OrganizationController
    {
        /// <summary>
        /// ¨ú±o¾ã­Óªº²[µ|°µ¦Cªí
        /// </summary>
        /// <returns>±q¸ê®Æ®w¨ú±odataset½á¨Ñµ¹©I¥sªº¤èªk</returns>
        public DataSet GetOrganizationData()
        {
            Query qry = SubSonic.Generated.Organization.CreateQuery();
            // Rows come back ordered by the Sort column, so the Sort value set on insert or update
            // decides their order.
            qry.ORDER_BY(SubSonic.Generated.Organization.Columns.Sort);
            return qry.ExecuteDataSet();
        }

        /// <summary>
        /// §ó·s²[µ|ªº¸ê®Æ
        /// </summary>
        /// <param name="objOrgan">Organizationª«¥ó</param>
        public void UpdateOrganizationData(SubSonic.Generated.Organization objOrgan)
        {
            Query qry = SubSonic.Generated.Organization.CreateQuery();
            // Only these six columns are written, so CreateDate and ParOrganizationId keep their
            // stored values.
            qry.AddUpdateSetting(SubSonic.Generated.Organization.Columns.OrganizationName, objOrgan.OrganizationName);
            qry.AddUpdateSetting(SubSonic.Generated.Organization.Columns.Sort, objOrgan.Sort);
            qry.AddUpdateSetting(SubSonic.Generated.Organization.Columns.Enable, objOrgan.Enable);
            qry.AddUpdateSetting(SubSonic.Generated.Organization.Columns.CityId, objOrgan.CityId);
            // UpdateDate is taken from this machine's clock, and any UpdateDate the caller set on
            // objOrgan is ignored.
            qry.AddUpdateSetting(SubSonic.Generated.Organization.Columns.UpdateDate, DateTime.Now);
            qry.AddUpdateSetting(SubSonic.Generated.Organization.Columns.UpdateUser, objOrgan.UpdateUser);
            // The row is matched on OrganizationId alone, so objOrgan must carry the key of the
            // row to change.
            qry.AddWhere(SubSonic.Generated.Organization.Columns.OrganizationId, objOrgan.OrganizationId);
            qry.Execute();
        }

        /// <summary>
        /// °õ¦æÀx¦s°Ê§@
        /// </summary>
        /// <param name="objOrgan">Organization ª«¥ó­ì«¬</param>
        public void InsertOrganizationData(SubSonic.Generated.Organization objOrgan)
        {
            // CreateDate is stamped from this machine's clock just before Save, overwriting
            // whatever the caller put there.
            objOrgan.CreateDate = DateTime.Now;
            objOrgan.Save();
        }

        /// <summary>
        /// ¨ú±o­n½s¿èªº²[µ|¸ê®Æ
        /// </summary>
        /// <param name="organizationId">OrganizationId</param>
        /// <returns>±q¸ê®Æ®w¨ú±odataset½á¨Ñµ¹©I¥sªº¤èªk</returns>
        public DataSet CheckOrganization(string organizationId)
        {
            Query qry = SubSonic.Generated.Organization.CreateQuery();
            // The id is passed on as the string it arrives as, and an empty result table means no
            // organization has that id.
            qry.AddWhere(SubSonic.Generated.Organization.Columns.OrganizationId, organizationId);
            return qry.ExecuteDataSet();
        }

        /// <summary>
        /// ¨ú±o­n½s¿èªº²[µ|¸ê®Æ
        /// </summary>
        /// <param name="organizationId">OrganizationId</param>
        /// <returns>µ²ªG¼Æ¶q</returns>
        public int DelOrganization(string organizationId) 
        {
            Query qry = SubSonic.Generated.Organization.CreateQuery();
            // Setting QueryType to Delete makes the where clause below remove every row with this
            // OrganizationId instead of selecting it.
            qry.QueryType = QueryType.Delete;
            qry.AddWhere(SubSonic.Generated.Organization.Columns.OrganizationId, organizationId);
            qry.Execute();
            return 1;
        }

        /// <summary>
        /// ¨ú±o¾ã­Óªº²[µ|°µ¦Cªí
        /// </summary>
        /// <returns>±q¸ê®Æ®w¨ú±odataset½á¨Ñµ¹©I¥sªº¤èªk</returns>
        public DataSet GetAllCityData()
        {
            return SPs.GetAllCityData().GetDataSet();
        }

        /// <summary>
        /// ³]©w²[µ|¥i¥H¬d¬Ýªº««¥÷¦a¥Î®É
        /// </summary>
        /// <param name="list">cityId¦Cªí</param>
        public void SetCityData(IList<OrganizationControlCity> list) {
            // Old links are removed using the first item's OrganizationId only, so every item in
            // list is expected to belong to that organization. With an empty List<T>, this index
            // throws ArgumentOutOfRangeException before anything is deleted.
            DeleteOrganizationControlCityData(list[0].OrganizationId.ToString());

            // Each link is saved after the delete, so the stored links end up matching list. If a
            // save fails partway, the links already deleted are not restored by this method.
            foreach (SubSonic.Generated.OrganizationControlCity controlCity in list)
            {
                controlCity.Save();
            }            
        }

        /// <summary>
        /// ¨ú±o²[µ|¥i¥H¬d¬Ý©Ò¦³¦a¥Î®É
        /// </summary>
        /// <param name="organizationId">OrganizationId</param>
        private void DeleteOrganizationControlCityData(string organizationId)
        {
            Query qry = SubSonic.Generated.OrganizationControlCity.CreateQuery();
            qry.QueryType = QueryType.Delete;
            // All link rows for the organization are removed, matched on the string id given.
            qry.AddWhere(SubSonic.Generated.OrganizationControlCity.Columns.OrganizationId, organizationId);
            qry.Execute();
        }

        /// <summary>
        /// ¨ú±oµ¹©w²[µ|¥i¥H¬d¬Ý¨ì¦h¤Ö¸ê®Æ
        /// </summary>
        /// <param name="organizationId">²[µ|Id</param>
        /// <returns>±q¸ê®Æ®w¨ú±odataset½á¨Ñµ¹©I¥sªº¤èªk</returns>
        public DataSet GetCityData(int organizationId)
        {
            return SPs.GetCityData(organizationId).GetDataSet();
        }

        /// <summary>
        /// ¦X¨Ö²[µ|¸ê®Æ
        /// </summary>
        /// <param name="organizationId1">­n¦Y¨ìorganizationId2ªº²[µ|id</param>
        /// <param name="organizationId2">¤£¥¿¨ìorganizationId1ªº²[µ|id</param>
        public void MergeData(string organizationId1, string organizationId2)
        {
            // Both ids are parsed before the procedure runs, so a null or non-numeric id throws
            // and nothing is executed. For example, "12" and "7" become 12 and 7 and are passed in
            // that order.
            SPs.MargeOrganizationData(int.Parse(organizationId1), int.Parse(organizationId2)).Execute();
        }

        /// <summary>
        /// ¨ú±o¤U¸uñÐÀ»²[µ|
        /// </summary>
        /// <param name="Uid">¨Ï¥ÎªÌ¦Ûµ¹¦rid</param>
        /// <param name="roleId">¨¤¦âidªº¦Cªí</param>
        /// <returns>±q¸ê®Æ®w¨ú±odataset½á¨Ñµ¹©I¥sªº¤èªk</returns>
        public DataSet GetUnitByRight(int Uid, string roleId)
        {
            return SPs.SpGetUnitByRight(Uid, roleId).GetDataSet();
        }

        /// <summary>
        /// ¨ú±o²[µ|µ{°Æ
        /// </summary>
        /// <param name="OrganizationId">²[µ|©Ò¦b</param>
        /// <returns>Organization«¬ºA</returns>
        public SubSonic.Generated.Organization GetSingleOrganization(int OrganizationId)
        {
            Query qry = SubSonic.Generated.Organization.CreateQuery();
            qry.AddWhere(SubSonic.Generated.Organization.Columns.OrganizationId, OrganizationId);
            // The reader opened here is closed by LoadAndCloseReader on the next line.
            IDataReader reader = qry.ExecuteReader();
            SubSonic.Generated.Organization record = new SubSonic.Generated.Organization();
            record.LoadAndCloseReader(reader);
            // IsLoaded stays false when the query matched no row, so a missing id yields null
            // rather than an empty record.
            if (record.IsLoaded)
            {
                return record;
            }
            return null;
        }

        /// <summary>
        /// ¦X¨Ö²[µ|¸ê®Æ
        /// </summary>
        /// <param name="organizationId1">­n¦Y¨ìorganizationIdªº²[µ|id</param>
        /// <param name="organizationId">¤£¥¿¨ìorganizationId1ªº²[µ|id</param>
        public void MoveData(string organizationId1, string organizationId)
        {
            // As in MergeData, both ids are parsed first, so a bad id throws before the procedure
            // is called.
            SPs.MoveOrganizationData(int.Parse(organizationId1), int.Parse(organizationId)).Execute();
        }

        /// <summary>
        /// ¨ú±o²[µ|©Ò¦³ªºÌ¤¸ê®Æ
        /// </summary>
        /// <param name="ParOrganizationId">²[µ|©Ò¥X</param>
        /// <returns>DataSet¤Odt¦Cªí</returns>
        public DataSet GetOrganizationByParOrganizationId(int ParOrganizationId)
        {
            Query qry = SubSonic.Generated.Organization.CreateQuery();
            // Only rows whose ParOrganizationId equals the given id are returned. Rows further
            // down that chain are not followed.
            qry.AddWhere(SubSonic.Generated.Organization.Columns.ParOrganizationId, ParOrganizationId);
            return qry.ExecuteDataSet();
        }
    }
}
