/*
 * Collects the skin-dependent bitmaps for login screens, window and dialog buttons, the skin list,
 * the network status indicator and the WX pay and order-reminder prompts into one object. The
 * SkinType constructor copies every property from the resource classes of the chosen skin, and the
 * two cases fill exactly the same set. The parameterless constructor fills nothing, so every image
 * is null until a caller sets it. All properties stay publicly settable, so single images can be
 * replaced after construction.
 */
using DALLALIN.RMS.Skins.Imgs.energy_yellow;
using DALLALIN.RMS.Skins.Imgs.peacock_blue;
using System.Drawing;

namespace DALLALIN.RMS.Skins.ControlStyles
{
    public class ImgResource
    {
        public ImgResource() { }
        /// <summary>
        /// A SkinType value other than the two named members, such as (SkinType)2, matches no case
        /// and leaves every image null, because the switch has no default branch.
        /// </summary>
        public ImgResource(SkinType type)
        {
            switch (type)
            {
                // This case reads from PeacockBluePOS and PeacockBlueBM. The EnergyYellow case
                // mirrors it property for property, so a new image property needs an assignment in
                // both cases or it stays null for one skin.
                case SkinType.PeacockBlue:

                    // These are the backgrounds for the normal and card-swiping login screens,
                    // followed by the keyboard and card toggles, of which only the pressed image
                    // is stored.
                    POS_login_bg = PeacockBluePOS.bg;
                    POS_login_swiping_bg = PeacockBluePOS.bg_swiping;
                    POS_login_btn_jianpan_pressed = PeacockBluePOS.btn_jianpan_pressed;
                    POS_login_btn_ka_pressed = PeacockBluePOS.btn_ka_pressed;
                    // Each of these buttons gets a normal and a pressed image, assigned as a pair.
                    // They have no hover image.
                    POS_btn_chudagz_normal = PeacockBluePOS.btn_chudagz_normal;
                    POS_btn_chudagz_pressed = PeacockBluePOS.btn_chudagz_pressed;
                    POS_btn_chuda_normal = PeacockBluePOS.btn_chuda_normal;
                    POS_btn_chuda_pressed = PeacockBluePOS.btn_chuda_pressed;
                    POS_btn_shuaxin_normal = PeacockBluePOS.btn_shuaxin_normal;
                    POS_btn_shuaxin_pressed = PeacockBluePOS.btn_shuaxin_pressed;
                    POS_btn_hujiao_normal = PeacockBluePOS.btn_hujiao_normal;
                    POS_btn_hujiao_pressed = PeacockBluePOS.btn_hujiao_pressed;
                    POS_btn_zhuxiao_normal = PeacockBluePOS.btn_zhuxiao_normal;
                    POS_btn_zhuxiao_pressed = PeacockBluePOS.btn_zhuxiao_pressed;
                    // The back-button resources are named without the btn_ prefix used by the
                    // other buttons in this block.
                    POS_btn_fanhui_normal = PeacockBluePOS.fanhui_normal;
                    POS_btn_fanhui_pressed = PeacockBluePOS.fanhui_pressed;
                    // Because of the chained assignment, POS_Img_zuoyouqieh and POS_Img_zuoyoutieh
                    // hold the same Bitmap object, so disposing one disposes the image behind
                    // both. Reassigning either property later does not change the other.
                    POS_Img_zuoyouqieh = POS_Img_zuoyoutieh = PeacockBluePOS.zuoyoutieh;
                    // These are the backgrounds for the permission-check login, in its account and
                    // card-swiping variants.
                    POS_check_user_bg = PeacockBluePOS.权限账号登陆;
                    POS_check_user_swiping_bg = PeacockBluePOS.权限刷卡登陆;

                    // The BM images are a login page, a logo, and a normal/pressed/hover triple
                    // for each button.
                    BM_login = PeacockBlueBM.BM_登陆页06;
                    BM_Logo = PeacockBlueBM.logo;
                    BM_btn_denglu_normal = PeacockBlueBM.btn_denglu_normal;
                    BM_btn_denglu_pressed = PeacockBlueBM.btn_denglu_pressed;
                    BM_btn_denglu_hover = PeacockBlueBM.btn_denglu_hover;
                    BM_btn_quxiao_normal = PeacockBlueBM.btn_quxiao_normal;
                    BM_btn_quxiao_pressed = PeacockBlueBM.btn_quxiao_pressed;
                    BM_btn_quxiao_hover = PeacockBlueBM.btn_quxiao_hover;
                    BM_btn_close_normal = PeacockBlueBM.btn_close_normal;
                    BM_btn_close_pressed = PeacockBlueBM.btn_close_pressed;
                    BM_btn_close_hover = PeacockBlueBM.btn_close_hover;
                    BM_btn_fangda_normal = PeacockBlueBM.btn_fangda_normal;
                    BM_btn_fangda_pressed = PeacockBlueBM.btn_fangda_pressed;
                    BM_btn_fangda_hover = PeacockBlueBM.btn_fangda_hover;
                    BM_btn_suoxiao_normal = PeacockBlueBM.btn_suoxiao_normal;
                    BM_btn_suoxiao_pressed = PeacockBlueBM.btn_suoxiao_pressed;
                    BM_btn_suoxiao_hover = PeacockBlueBM.btn_suoxiao_hover;
                    BM_btn_zuixiaohua_normal = PeacockBlueBM.btn_zuixiaohua_normal;
                    BM_btn_zuixiaohua_pressed = PeacockBlueBM.btn_zuixiaohua_pressed;
                    BM_btn_zuixiaohua_hover = PeacockBlueBM.btn_zuixiaohua_hover;
                    BM_btn_yifu_normal = PeacockBlueBM.btn_yifu_normal;
                    BM_btn_yifu_pressed = PeacockBlueBM.btn_yifu_pressed;
                    BM_btn_yifu_hover = PeacockBlueBM.btn_yifu_hover;
                    // BM_line is a single image with no states.
                    BM_line = PeacockBlueBM.line;
                    // The skin-list button uses a differently named resource in each skin:
                    // btn_kqlu here and btn_huolihuan in EnergyYellow.
                    BM_skin_btn_normal = PeacockBlueBM.btn_kqlu_normal;
                    BM_skin_btn_pressed = PeacockBlueBM.btn_kqlu_pressed;
                    // Although they fill BM_ properties, the date images are read from the POS
                    // resource class.
                    BM_date_normal = PeacockBluePOS.date_normal;
                    BM_date_pressed = PeacockBluePOS.date_pressed;

                    // These three network-status images, good, poor and error, fill the three
                    // POS_net_status properties.
                    POS_net_status_good = PeacockBluePOS.net_status_good;
                    POS_net_status_poor = PeacockBluePOS.net_status_poor;
                    POS_net_status_error = PeacockBluePOS.net_status_error;

                    // The WX pay prompt and the order-reminder prompt each get a normal image and
                    // a hover image.
                    POS_WX_PayResult = PeacockBluePOS.btn_weixin_normal;
                    POS_WX_PayResultHover = PeacockBluePOS.btn_weixin_hover;
                    POS_WX_OrderDishRemindResult = PeacockBluePOS.btn_dingdan_normal;
                    POS_WX_OrderDishRemindResultHover = PeacockBluePOS.btn_dingdan_hover;
                    // The break is required, because C# does not allow falling through into the
                    // next case.
                    break;
                case SkinType.EnergyYellow:

                    // This case reads from EnergyYellowPOS and EnergyYellowBM.
                    POS_login_bg = EnergyYellowPOS.bg;
                    POS_login_swiping_bg = EnergyYellowPOS.bg_swiping;
                    POS_login_btn_jianpan_pressed = EnergyYellowPOS.btn_jianpan_pressed;
                    POS_login_btn_ka_pressed = EnergyYellowPOS.btn_ka_pressed;
                    // The chuda and chudagz pairs are assigned in the opposite order to the
                    // PeacockBlue case. Each assignment is independent, so the order has no
                    // effect.
                    POS_btn_chuda_normal = EnergyYellowPOS.btn_chuda_normal;
                    POS_btn_chuda_pressed = EnergyYellowPOS.btn_chuda_pressed;
                    POS_btn_chudagz_normal = EnergyYellowPOS.btn_chudagz_normal;
                    POS_btn_chudagz_pressed = EnergyYellowPOS.btn_chudagz_pressed;
                    POS_btn_shuaxin_normal = EnergyYellowPOS.btn_shuaxin_normal;
                    POS_btn_shuaxin_pressed = EnergyYellowPOS.btn_shuaxin_pressed;
                    POS_btn_hujiao_normal = EnergyYellowPOS.btn_hujiao_normal;
                    POS_btn_hujiao_pressed = EnergyYellowPOS.btn_hujiao_pressed;
                    // In this skin the normal image comes from the resource btn_zhuxiao_normal_25.
                    // Its pressed image and the PeacockBlue case use the plain names.
                    POS_btn_zhuxiao_normal = EnergyYellowPOS.btn_zhuxiao_normal_25;
                    POS_btn_zhuxiao_pressed = EnergyYellowPOS.btn_zhuxiao_pressed;
                    POS_btn_fanhui_normal = EnergyYellowPOS.fanhui_normal;
                    POS_btn_fanhui_pressed = EnergyYellowPOS.fanhui_pressed;
                    // This is the same chained assignment as in PeacockBlue, written in the other
                    // order, so both properties again hold one shared bitmap.
                    POS_Img_zuoyoutieh = POS_Img_zuoyouqieh = EnergyYellowPOS.zuoyoutieh;
                    POS_check_user_bg = EnergyYellowPOS.权限账号登陆;
                    POS_check_user_swiping_bg = EnergyYellowPOS.权限刷卡登陆;

                    // The login page resource is named BM_登陆页 here and BM_登陆页06 in PeacockBlue.
                    BM_login = EnergyYellowBM.BM_登陆页;
                    BM_Logo = EnergyYellowBM.logo;
                    BM_btn_denglu_normal = EnergyYellowBM.btn_denglu_normal;
                    BM_btn_denglu_pressed = EnergyYellowBM.btn_denglu_pressed;
                    BM_btn_denglu_hover = EnergyYellowBM.btn_denglu_hover;
                    BM_btn_quxiao_normal = EnergyYellowBM.btn_quxiao_normal;
                    BM_btn_quxiao_pressed = EnergyYellowBM.btn_quxiao_pressed;
                    BM_btn_quxiao_hover = EnergyYellowBM.btn_quxiao_hover;
                    BM_btn_close_normal = EnergyYellowBM.btn_close_normal;
                    BM_btn_close_pressed = EnergyYellowBM.btn_close_pressed;
                    BM_btn_close_hover = EnergyYellowBM.btn_close_hover;
                    BM_btn_fangda_normal = EnergyYellowBM.btn_fangda_normal;
                    BM_btn_fangda_pressed = EnergyYellowBM.btn_fangda_pressed;
                    BM_btn_fangda_hover = EnergyYellowBM.btn_fangda_hover;
                    BM_btn_suoxiao_normal = EnergyYellowBM.btn_suoxiao_normal;
                    BM_btn_suoxiao_pressed = EnergyYellowBM.btn_suoxiao_pressed;
                    BM_btn_suoxiao_hover = EnergyYellowBM.btn_suoxiao_hover;
                    BM_btn_zuixiaohua_normal = EnergyYellowBM.btn_zuixiaohua_normal;
                    BM_btn_zuixiaohua_pressed = EnergyYellowBM.btn_zuixiaohua_pressed;
                    BM_btn_zuixiaohua_hover = EnergyYellowBM.btn_zuixiaohua_hover;
                    BM_btn_yifu_normal = EnergyYellowBM.btn_yifu_normal;
                    BM_btn_yifu_pressed = EnergyYellowBM.btn_yifu_pressed;
                    BM_btn_yifu_hover = EnergyYellowBM.btn_yifu_hover;
                    BM_line = EnergyYellowBM.line;
                    BM_skin_btn_normal = EnergyYellowBM.btn_huolihuan_normal;
                    BM_skin_btn_pressed = EnergyYellowBM.btn_huolihuan_pressed;
                    // As in PeacockBlue, the date images come from the POS resource class.
                    BM_date_normal = EnergyYellowPOS.date_normal;
                    BM_date_pressed = EnergyYellowPOS.date_pressed;

                    POS_net_status_good = EnergyYellowPOS.net_status_good;
                    POS_net_status_poor = EnergyYellowPOS.net_status_poor;
                    POS_net_status_error = EnergyYellowPOS.net_status_error;

                    POS_WX_PayResult = EnergyYellowPOS.btn_weixin_normal;
                    POS_WX_PayResultHover = EnergyYellowPOS.btn_weixin_hover;
                    POS_WX_OrderDishRemindResult = EnergyYellowPOS.btn_dingdan_normal;
                    POS_WX_OrderDishRemindResultHover = EnergyYellowPOS.btn_dingdan_hover;
                    break;
            }
        }

        /// <summary>
        /// The enum is nested, so it is referenced as ImgResource.SkinType. A cast integer must be
        /// 0 or 1 to select a skin's images.
        /// </summary>
        public enum SkinType
        {
            /// <summary>
            /// 孔雀蓝
            /// </summary>
            PeacockBlue = 0,
            /// <summary>
            /// 能量黄
            /// </summary>
            EnergyYellow = 1

        }

        #region 后台:登陆界面
        /// <summary>
        /// POS登陆界面:
        /// </summary>
        public Bitmap POS_btn_chuda_normal { get; set; }
        public Bitmap POS_btn_chuda_pressed { get; set; }
        public Bitmap POS_btn_chudagz_normal { get; set; }
        public Bitmap POS_btn_chudagz_pressed { get; set; }
        public Bitmap POS_btn_shuaxin_normal { get; set; }
        public Bitmap POS_btn_shuaxin_pressed { get; set; }
        public Bitmap POS_btn_hujiao_normal { get; set; }
        public Bitmap POS_btn_hujiao_pressed { get; set; }
        public Bitmap POS_btn_zhuxiao_normal { get; set; }
        public Bitmap POS_btn_zhuxiao_pressed { get; set; }
        public Bitmap POS_btn_fanhui_normal { get; set; }
        public Bitmap POS_btn_fanhui_pressed { get; set; }
        /// <summary>
        /// After the SkinType constructor, this and POS_Img_zuoyouqieh hold the same Bitmap. Assign
        /// them separately to use different images.
        /// </summary>
        public Bitmap POS_Img_zuoyoutieh { get; set; }

        /// <summary>
        /// The BM login page buttons have normal, pressed and hover images, whereas the POS buttons
        /// above carry only normal and pressed.
        /// </summary>
        public Bitmap BM_login { get; set; }
        public Bitmap BM_btn_denglu_normal { get; set; }
        public Bitmap BM_btn_denglu_pressed { get; set; }
        public Bitmap BM_btn_denglu_hover { get; set; }
        public Bitmap BM_btn_quxiao_normal { get; set; }
        public Bitmap BM_btn_quxiao_pressed { get; set; }
        public Bitmap BM_btn_quxiao_hover { get; set; }

        #region bitmap

        /// <summary>
        /// Each of the close, fangda, suoxiao, zuixiaohua and yifu buttons exposes three states,
        /// and either skin constructor sets all three.
        /// </summary>
        public Bitmap BM_Logo { get; set; }
        public Bitmap BM_btn_close_normal { get; set; }
        public Bitmap BM_btn_close_pressed { get; set; }
        public Bitmap BM_btn_close_hover { get; set; }
        public Bitmap BM_btn_fangda_normal { get; set; }
        public Bitmap BM_btn_fangda_pressed { get; set; }
        public Bitmap BM_btn_fangda_hover { get; set; }
        public Bitmap BM_btn_suoxiao_normal { get; set; }
        public Bitmap BM_btn_suoxiao_pressed { get; set; }
        public Bitmap BM_btn_suoxiao_hover { get; set; }
        public Bitmap BM_btn_zuixiaohua_normal { get; set; }
        public Bitmap BM_btn_zuixiaohua_pressed { get; set; }
        public Bitmap BM_btn_zuixiaohua_hover { get; set; }
        public Bitmap BM_btn_yifu_normal { get; set; }
        public Bitmap BM_btn_yifu_pressed { get; set; }
        public Bitmap BM_btn_yifu_hover { get; set; }
        public Bitmap BM_line { get; set; }
        /// <summary>
        /// These are filled from the POS resource classes despite the BM_ prefix.
        /// </summary>
        public Bitmap BM_date_normal { get; set; }
        public Bitmap BM_date_pressed { get; set; }
        #endregion

        #endregion

        #region POS 登陆背景图
        //POS 登陆背景图
        public Bitmap POS_login_bg { get; set; }
        //POS 刷卡登陆背景图
        public Bitmap POS_login_swiping_bg { get; set; }
        //POS 键盘
        public Bitmap POS_login_btn_jianpan_pressed { get; set; }
        //POS 卡
        public Bitmap POS_login_btn_ka_pressed { get; set; }

        //POS 左右切换
        public Bitmap POS_Img_zuoyouqieh { get; set; }
        //权限账号登陆
        public Bitmap POS_check_user_bg { get; set; }
        //权限刷卡登陆
        public Bitmap POS_check_user_swiping_bg { get; set; }
        #endregion

        #region BM皮肤页面
        //皮肤列表Normal
        public Bitmap BM_skin_btn_normal { get; set; }
        //皮肤列表Pressed
        public Bitmap BM_skin_btn_pressed { get; set; }
        #endregion

        //网络中断
        #region 网络中断状态图片
        /// <summary>
        /// 风格良好的网络图片
        /// </summary>
        public Bitmap POS_net_status_good { get; set; }

        /// <summary>
        /// 泡网图片
        /// </summary>
        public Bitmap POS_net_status_error { get; set; }

        /// <summary>
        /// 连接不稳定，有些许信号图片
        /// </summary>
        public Bitmap POS_net_status_poor { get; set; }
        #endregion

        #region 微信支付相关图片
        /// <summary>
        /// 微信支付Normal图片
        /// </summary>
        public Bitmap POS_WX_PayResult { get; set; }
        /// <summary>
        /// 微信支付Hover图片
        /// </summary>
        public Bitmap POS_WX_PayResultHover { get; set; }

        /// <summary>
        /// 微信订单提醒Normal图片
        /// </summary>
        public Bitmap POS_WX_OrderDishRemindResult { get; set; }
        /// <summary>
        /// 微信订单提醒Hover图片
        /// </summary>
        public Bitmap POS_WX_OrderDishRemindResultHover { get; set; }
        #endregion
    }
}
