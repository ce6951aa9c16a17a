/*
 * Exposes one shared ROMBase proxy for shop images. It resolves the shop's image URL from the shop
 * info that ROMShopProxy fetches, and caches it. It uploads a print image file as multipart to the
 * HQ endpoint, and asks the remote side to delete a print image by name. Each request names the
 * shop by ShopConfig.Instance.ShopCode, and the image URL lookup needs the shop to be registered.
 */
using Garlavex.Framework.Common;
using DALLALIN.RMS.Business.Infrastructure;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.DTO.DataDTO;
using System;
using System.Collections.Generic;
using System.Web;
using static DALLALIN.RMS.Infrastructure.WebUtil;

namespace DALLALIN.RMS.Business
{
    public class ROMImageProxy : ROMBase
    {
        private static object _instanceLock = new object();
        private static ROMImageProxy _instance = null;
        private string _imageUrl = string.Empty;
        
        private ROMImageProxy() { }
        
        /// <summary>
        /// The outer null test skips the lock once the instance exists, and the inner test stops
        /// two threads that both saw null from each creating one.
        /// </summary>
        public static ROMImageProxy Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_instanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new ROMImageProxy();
                        }
                    }
                }
                return _instance;
            }
        }
        
        public string ImageUrl
        {
            get
            {
                // The URL is cached only when it is not blank. A null, empty or whitespace URL is
                // fetched again on the next read, and GetImageUrl's BusinessException reaches the
                // caller.
                if (string.IsNullOrWhiteSpace(this._imageUrl))
                {
                    this._imageUrl = GetImageUrl();
                }

                return this._imageUrl;
            }
        }
        
        private string GetImageUrl()
        {
            if (ShopConfig.Instance.IsRegistered)
            {
                var shopInfo = ROMShopProxy.Instance.GetShopInfo(true, 15);
                if (shopInfo != null)
                {
                    return shopInfo.ImageUrl;
                }
                else
                {
                    throw new BusinessException("获取店铺信息出错！");
                }
            }
            else
            {
                throw new BusinessException("未注册店铺");
            }
        }

        public string UpLoadROMPrintImage(string imagePath)
        {
            var print_image = new UploadFile(imagePath);
            // ApiUrl has trailing slashes removed before the HQ path is appended, so an ApiUrl
            // ending in "/" still yields one slash, and the response string is returned unchanged.
            return DALLALIN.RMS.Infrastructure.WebUtil.HttpUploadFileUtil.PostMultipart(
                this.ApiUrl.TrimEnd('/') + "/HQ/UpLoadPrintImage?organizationId=" + ShopConfig.Instance.ShopCode,
                print_image, null);
        }

        public void DeletePrintImage(string imageName)
        {
            // The shop code and image name travel as named parameters of the remote method, and
            // the value RemoteCall returns is not used.
            var request = new BusinessRequest() { MethodName = "DeletePrintImage", Parameters = new Dictionary<string, object>() };
            request.Parameters.Add("organizationId", ShopConfig.Instance.ShopCode);
            request.Parameters.Add("imageName", imageName);
            this.RemoteCall(request, true, 0);
        }
    }
}
