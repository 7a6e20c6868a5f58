/*
 * WCF contract with a single call that stores a photo's device number, image name, path and time
 * and returns a bool.
 */
using System;
using System.ServiceModel;
using NorthStar_DoMain.Data;

namespace NorthStar_DoMain
{
    [ServiceContract]
    public interface INS_PhotoService
    {
        [OperationContract]
        bool AddPhoto(string DeviceNo, string ImageName, string ImagePath, DateTime CreateDate);
    }
}
