/*
 * Holds the state of an image upload: a map from integer keys to file strings, a format string,
 * and the current file body and path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DALLALIN.RMS.DTO {
    [Serializable]
    public class ImgUploadModel {

        private Image _currentImg;

        private String _currentFileBody;

        /// <summary>
        /// Created once in the constructor and only settable from inside the class, so it is never
        /// null on a constructed instance.
        /// </summary>
        public Dictionary<Int32, String> SourceImgFile {
            get;
            private set;
        }

        public String FormatString {
            get;
            set;
        }

        public String CurrentFileBody {
            get {
                return _currentFileBody;
            }
            set {
                // Assigning a body also resets _currentImg to null, so the image field never
                // survives a change of body.
                this._currentImg = null;
                this._currentFileBody = value;
            }
        }

        public String CurrentFilePath {
            get;
            set;
        }

        public ImgUploadModel() {
            this.SourceImgFile = new Dictionary<Int32, String>();
            this._currentImg = null;
            this._currentFileBody = String.Empty;
        }
    }
}
