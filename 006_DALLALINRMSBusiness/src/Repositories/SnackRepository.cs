/*
 * Loads every dish's image record by joining dish to bi_image on image_id and maps each row into a
 * BiImageInfo, carrying the dish id in ItemId. The eagerly created static instance is the only way
 * to reach the repository, because the constructor is private.
 */
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO.DataModel;
using DALLALIN.RMS.Infrastructure;
using System.Collections.Generic;
using System.Data;
using static DALLALIN.RMS.Business.Infrastructure.DbUtil;

namespace DALLALIN.RMS.Business.Repositories
{
    internal class SnackRepository
    {
        /// <summary>
        /// Created during type initialization, so no locking is needed.
        /// </summary>
        private static SnackRepository _instance = new SnackRepository();
        public static SnackRepository Instance
        {
            get
            {
                return _instance;
            }
        }
        private SnackRepository()
        {
        }

        public List<BiImageInfo> FindDishImages()
        {
            string sql = "SELECT i.`image_id`, i.`img1`, d.`dish_id`, i.`created_org` FROM dish d\r\n" +
                "INNER JOIN bi_image i ON i.`image_id` = d.`image_id`\r\n" +
                "WHERE  i.`img1`>'';";
            var dt = DataManager.IData.ExecuteDataTable(sql, false);
            // The result is never null: a null table or zero rows both give an empty list.
            List<BiImageInfo> list=new List<BiImageInfo>();
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    BiImageInfo biImageInfo = new BiImageInfo();
                    biImageInfo.ImageId = row.GetValue("image_id").ToInt();
                    biImageInfo.Img1 = row.GetValue("img1").ToString();
                    biImageInfo.ItemId = row.GetValue("dish_id").ToInt();
                    // Unlike the other integer columns, created_org is converted with an argument
                    // of 1.
                    biImageInfo.CreateOrg = row.GetValue("created_org").ToInt(1);
                    list.Add(biImageInfo);
                }
            }
            return list;
        }
    }
}
