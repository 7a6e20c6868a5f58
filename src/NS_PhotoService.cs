/*
 * Stores one photo record, holding its device number, image name, path and creation time, as a new
 * NS_Photo row, inside a context that the using block disposes.
 */
namespace NorthStar_DoMain
{
    using NorthStar_DoMain.Data;
    using System;
    using System.ServiceModel;

    public class NS_PhotoService : INS_PhotoService
    {
        /// <summary>
        /// 寫入照片資料
        /// </summary>
        /// <param name="DeviceNo"></param>
        /// <param name="ImageName"></param>
        /// <param name="ImagePath"></param>
        /// <param name="CreateDate"></param>
        /// <returns></returns>
        public bool AddPhoto(string DeviceNo, string ImageName, string ImagePath, DateTime CreateDate)
        {
            using (OBTARA_NorthStarEntities OPE = new OBTARA_NorthStarEntities())
            {
                OPE.NS_Photo.Add(new NS_Photo()
                {
                    DeviceNo = DeviceNo,
                    ImageName = ImageName,
                    ImagePath = ImagePath,
                    CreateDate = CreateDate
                });

                // SaveChanges returns the number of entries written, so true means the photo row
                // was inserted.
                return OPE.SaveChanges() > 0;
            }
        }
    }
}
