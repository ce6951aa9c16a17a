/*
 * Picture item whose Value is an Image loaded at construction from the file named by PicPath
 * inside the system temp directory. A blank name, a missing file or a failed load yields null,
 * which leaves Value to the lazy data-source lookup.
 */
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.PrintModel.ROM;
using System.Drawing;
using System.IO;

namespace DALLALIN.ROM.PrintEngine
{
    public class PicturePrintItem : BasePrintItemROM
    {
        public override string ItemKey
        {
            get { return "Picture"; }
        }
        public PicturePrintItem(PrintFormatDetailModel PrintFormatDetailModel)
            : base(PrintFormatDetailModel)
        {
            this.Value = ImageLoad(PrintFormatDetailModel.PicPath);
        }
        private Image ImageLoad(string imageName)
        {
            if (!string.IsNullOrWhiteSpace(imageName))
            {
                try
                {
                    string dir = Path.GetTempPath();
                    // Path.Combine returns imageName unchanged when it is rooted, so an absolute
                    // PicPath is loaded from its own location.
                    string path = Path.Combine(dir, imageName);
                    Image result = null;
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    if (File.Exists(path))
                    {
                        result = Image.FromFile(path);
                    }
                    return result;
                }
                catch
                {
                    return null;
                }
            }
            else
                return null;
        }
    }
}
