namespace DALLALIN.RMS.Skins.Imgs.peacock_blue {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class PeacockBlueBM {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PeacockBlueBM() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DALLALIN.RMS.Skins.Imgs.peacock_blue.PeacockBlueBM", typeof(PeacockBlueBM).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap BM_登陆页06 {
            get {
                object obj = ResourceManager.GetObject("BM_登陆页06", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_caiwuguanli_disabled {
            get {
                object obj = ResourceManager.GetObject("btn_caiwuguanli_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_caiwuguanli_hover {
            get {
                object obj = ResourceManager.GetObject("btn_caiwuguanli_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_caiwuguanli_normal {
            get {
                object obj = ResourceManager.GetObject("btn_caiwuguanli_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_caiwuguanli_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_caiwuguanli_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_close_hover {
            get {
                object obj = ResourceManager.GetObject("btn_close_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_close_normal {
            get {
                object obj = ResourceManager.GetObject("btn_close_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_close_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_close_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_daohangclose_normal {
            get {
                object obj = ResourceManager.GetObject("btn_daohangclose_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_daohangclose_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_daohangclose_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_dayinguanli_hover {
            get {
                object obj = ResourceManager.GetObject("btn_dayinguanli_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_dayinuanli_disabled {
            get {
                object obj = ResourceManager.GetObject("btn_dayinuanli_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_dayinuanli_normal {
            get {
                object obj = ResourceManager.GetObject("btn_dayinuanli_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_dayinuanli_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_dayinuanli_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_denglu_hover {
            get {
                object obj = ResourceManager.GetObject("btn_denglu_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_denglu_normal {
            get {
                object obj = ResourceManager.GetObject("btn_denglu_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_denglu_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_denglu_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_duanxin_hover {
            get {
                object obj = ResourceManager.GetObject("btn_duanxin_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_duanxin_normal {
            get {
                object obj = ResourceManager.GetObject("btn_duanxin_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_duanxin_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_duanxin_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_dyahui_normal {
            get {
                object obj = ResourceManager.GetObject("btn_dyahui_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_dyahui_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_dyahui_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_fangda_hover {
            get {
                object obj = ResourceManager.GetObject("btn_fangda_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_fangda_normal {
            get {
                object obj = ResourceManager.GetObject("btn_fangda_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_fangda_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_fangda_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_gongnengjdy_hover {
            get {
                object obj = ResourceManager.GetObject("btn_gongnengjdy_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_gongnengjdy_normal {
            get {
                object obj = ResourceManager.GetObject("btn_gongnengjdy_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_gongnengjdy_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_gongnengjdy_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_huiyuanguanli_disabled {
            get {
                object obj = ResourceManager.GetObject("btn_huiyuanguanli_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_huiyuanguanli_hover {
            get {
                object obj = ResourceManager.GetObject("btn_huiyuanguanli_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_huiyuanguanli_normal {
            get {
                object obj = ResourceManager.GetObject("btn_huiyuanguanli_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_huiyuanguanli_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_huiyuanguanli_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_huolihuan_normal {
            get {
                object obj = ResourceManager.GetObject("btn_huolihuan_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_huolihuan_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_huolihuan_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_jichuziliao__hover {
            get {
                object obj = ResourceManager.GetObject("btn_jichuziliao__hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_jichuziliao_disabled {
            get {
                object obj = ResourceManager.GetObject("btn_jichuziliao_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_jichuziliao_normal {
            get {
                object obj = ResourceManager.GetObject("btn_jichuziliao_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_jichuziliao_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_jichuziliao_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_kqlu_normal {
            get {
                object obj = ResourceManager.GetObject("btn_kqlu_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_kqlu_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_kqlu_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_kucunguanli_disabled {
            get {
                object obj = ResourceManager.GetObject("btn_kucunguanli_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_kucunguanli_hover {
            get {
                object obj = ResourceManager.GetObject("btn_kucunguanli_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_kucunguanli_normal {
            get {
                object obj = ResourceManager.GetObject("btn_kucunguanli_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_kucunguanli_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_kucunguanli_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_quxiao_hover {
            get {
                object obj = ResourceManager.GetObject("btn_quxiao_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_quxiao_normal {
            get {
                object obj = ResourceManager.GetObject("btn_quxiao_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_quxiao_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_quxiao_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_suoxiao_hover {
            get {
                object obj = ResourceManager.GetObject("btn_suoxiao_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_suoxiao_normal {
            get {
                object obj = ResourceManager.GetObject("btn_suoxiao_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_suoxiao_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_suoxiao_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_xiala_normal {
            get {
                object obj = ResourceManager.GetObject("btn_xiala_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_xiala_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_xiala_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_xianshanday_hover {
            get {
                object obj = ResourceManager.GetObject("btn_xianshanday_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap btn_xianshanday_normal {
            get {
                object obj = ResourceManager.GetObject("btn_xianshanday_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_xianshanday_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_xianshanday_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap line {
            get {
                object obj = ResourceManager.GetObject("line", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap logo {
            get {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap name {
            get {
                object obj = ResourceManager.GetObject("name", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap key {
            get {
                object obj = ResourceManager.GetObject("key", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap suofang {
            get {
                object obj = ResourceManager.GetObject("suofang", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap top_bg {
            get {
                object obj = ResourceManager.GetObject("top_bg", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap huadongtiao_shang {
            get {
                object obj = ResourceManager.GetObject("huadongtiao_shang", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_xitongguanli_hover {
            get {
                object obj = ResourceManager.GetObject("btn_xitongguanli_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_xitongshezhi_disabled {
            get {
                object obj = ResourceManager.GetObject("btn_xitongshezhi_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_xitongshezhi_normal {
            get {
                object obj = ResourceManager.GetObject("btn_xitongshezhi_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_xitongshezhi_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_xitongshezhi_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yifu_hover {
            get {
                object obj = ResourceManager.GetObject("btn_yifu_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yifu_normal {
            get {
                object obj = ResourceManager.GetObject("btn_yifu_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yifu_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_yifu_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yingxiaoguanli_disabled {
            get {
                object obj = ResourceManager.GetObject("btn_yingxiaoguanli_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yingxiaoguanli_hover {
            get {
                object obj = ResourceManager.GetObject("btn_yingxiaoguanli_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yingxiaoguanli_normal {
            get {
                object obj = ResourceManager.GetObject("btn_yingxiaoguanli_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yingxiaoguanli_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_yingxiaoguanli_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yingyebaobiao_disabled {
            get {
                object obj = ResourceManager.GetObject("btn_yingyebaobiao_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yingyebaobiao_hover {
            get {
                object obj = ResourceManager.GetObject("btn_yingyebaobiao_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yingyebaobiao_normal {
            get {
                object obj = ResourceManager.GetObject("btn_yingyebaobiao_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_yingyebaobiao_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_yingyebaobiao_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_zuixiaohua_hover {
            get {
                object obj = ResourceManager.GetObject("btn_zuixiaohua_hover", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_zuixiaohua_normal {
            get {
                object obj = ResourceManager.GetObject("btn_zuixiaohua_normal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_zuixiaohua_pressed {
            get {
                object obj = ResourceManager.GetObject("btn_zuixiaohua_pressed", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap triangle_down {
            get {
                object obj = ResourceManager.GetObject("triangle_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap triangle_right {
            get {
                object obj = ResourceManager.GetObject("triangle_right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap xialasanjiaoxing {
            get {
                object obj = ResourceManager.GetObject("xialasanjiaoxing", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap zhankai {
            get {
                object obj = ResourceManager.GetObject("zhankai", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
