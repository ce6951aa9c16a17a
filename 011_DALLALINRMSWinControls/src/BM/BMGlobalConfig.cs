/*
 * Holds process-wide UI settings for the WinForms controls: fixed colours, a title format, the
 * current RMSType and the logged-in user. SetControlFont walks a control tree depth-first and
 * applies the default font. CreateNoPowerCover lays a full-size picture label over a control, and
 * tags that label so a later SetControlFont pass leaves its font alone. CurrentUser must be set
 * after login, or LoginName returns an empty string.
 */
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.DTO.Common;
using DALLALIN.RMS.BusinessLogicCommon.POSBiz.Models;
using System.Windows.Forms;
using System.Drawing;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMGlobalConfig
    {
        /// <summary>
        /// Any control whose Tag, as a string, equals this value is skipped by SetControlFont. Its
        /// children are skipped too, because the method returns before it recurses.
        /// </summary>
        public const string SkipGlobalFontSetTagValue = "999999";

        public static readonly Color DisabledColor = TryConvertUtil.ToColor("#a2a2a2");//不可用色

        public static readonly Color MenuEnabledColor = TryConvertUtil.ToColor("#4a4a4a");

        public static readonly string ExcelTitlFormatStr = "营业日期：{0}                          制表人：{1}                         制表时间：{2}";

        /// <summary>
        /// Mutable static that EditBMGridBaseMsg reads when it paints at design time; it starts as
        /// RMS.
        /// </summary>
        public static RMSType RMSType = RMSType.RMS;

        /// <summary>
        /// 登录名
        /// </summary>
        public static string LoginName
        {
            get
            {
                // With no user logged in, LoginName returns an empty string rather than null.
                if (CurrentUser != null)
                {
                    return CurrentUser.LoginName;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 当前用户
        /// </summary>
        public static LoginInfo CurrentUser { get; set; }


        /// <summary>
        /// Recursive, and a null control returns at once. ExPictureBox, BaseMsg and BaseUIForm
        /// instances keep their own font, but their children are still visited.
        /// </summary>
        public static void SetControlFont(System.Windows.Forms.Control c)
        {
            if (null == c)
            {
                return;
            }

            if (!(c is ExPictureBox) && !(c is BaseMsg) && !(c is BaseUIForm))
            {
                if (c.Tag != null && c.Tag.ToString() == SkipGlobalFontSetTagValue)
                {
                    return;
                }
                c.Font = Consts.DEFAULT_FONT_SETTING;
                if (c is System.Windows.Forms.Button)
                {
                    // Buttons are set to a height of 26, keep their width, and get centred text.
                    c.Size = new System.Drawing.Size(c.Size.Width, 26);
                    ((System.Windows.Forms.Button)c).TextAlign = ContentAlignment.MiddleCenter;
                }
            }

            foreach (var item in c.Controls)
            {
                SetControlFont((System.Windows.Forms.Control)item);
            }
        }

        /// <summary>
        /// 无权限时给页面创建一层无权限时显示的UI
        /// 主要包括1层Label,里面包含震惊表情图片
        /// </summary>
        public static void CreateNoPowerCover(Control control)
        {
            // The label is named and tagged so it can be found by name and is skipped by
            // SetControlFont. It is sized to the control, docked to fill, and brought to front so
            // it covers every sibling already there.
            System.Windows.Forms.Label lblNoPower = new Label();
            lblNoPower.Name = "___nopower__";
            lblNoPower.Tag = SkipGlobalFontSetTagValue;
            lblNoPower.Dock = DockStyle.Fill;
            lblNoPower.Font = new Font("",20f);
            lblNoPower.BackColor = TryConvertUtil.ToColor("#ffffff");
            lblNoPower.BorderStyle = BorderStyle.FixedSingle;
            lblNoPower.AutoSize = false;
            lblNoPower.Image = Properties.Resources.nopower;
            lblNoPower.ImageAlign = ContentAlignment.MiddleCenter;
            lblNoPower.Size = new Size(control.Width, control.Height);
            lblNoPower.TextAlign = ContentAlignment.MiddleCenter;
            control.Controls.Add(lblNoPower);
            lblNoPower.BringToFront();
        }
    }
}
