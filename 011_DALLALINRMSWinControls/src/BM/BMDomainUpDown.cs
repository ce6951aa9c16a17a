/*
 * Extends DomainUpDown so the typed text must occur inside at least one item, and the selection
 * snaps to a matching item. TextChanged stores each text that matches in _oldText. KeyUp puts that
 * stored text back when the typed value matches no item. Leaving the control, clicking it, or
 * receiving window message 33 each select the last item whose text contains the current text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DALLALIN.RMS.Infrastructure;

namespace DALLALIN.RMS.WinControls.BM
{
    public class BMDomainUpDown : DomainUpDown
    {
        /// <summary>
        /// Last text found inside some item; TextChanged writes it and KeyUp restores it. It stays
        /// null until the first match.
        /// </summary>
        private string _oldText;

        private IContainer components = null;

        List<int> ns = new List<int>();

        public BMDomainUpDown()
        {
            InitializeComponent();

            Init();
        }

        public BMDomainUpDown(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);

            InitializeComponent();

            Init();
        }

        public void Init()
        {
            this.Font = Consts.DEFAULT_FONT_SETTING;

            this.KeyUp += new KeyEventHandler((sender, e) =>
            {
                // An empty Text matches every item because IndexOf of an empty string returns 0,
                // so clearing the box is not reverted while any item exists.
                if(!Items.ToArray().ToList().Exists((t) =>
                {
                return t.ToString().IndexOf(this.Text) >= 0;
                }))
                {
                    // Assigning Text raises TextChanged again, which stores the same value.
                    this.Text = _oldText;
                }
            });

            this.TextChanged += delegate
            {
                if (Items.ToArray().ToList().Exists((t) =>
                {
                    return t.ToString().IndexOf(this.Text) >= 0;
                }))
                {
                    _oldText = this.Text;
                    this.SelectedItem = this.Text;
                }
            };
            this.Leave += delegate
            {
                // FindLast returns the last item containing the text, or null when none does. For
                // example, with items "A1" and "A12" and text "A1", it selects "A12".
                SelectedItem = Items.ToArray().ToList().FindLast((t) =>
                {
                    return t.ToString().IndexOf(this.Text) > -1;
                });
            };



        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Same last-match rule as Leave, applied before the base click handling.
            SelectedItem = Items.ToArray().ToList().FindLast((t) =>
            {
                return t.ToString().IndexOf(this.Text) > -1;
            });
            base.OnMouseClick(e);
        }

        protected override void WndProc(ref Message m)
        {
            // Same last-match selection as Leave and OnMouseClick, run before the base handler
            // sees message 33.
            if (m.Msg == 33)
            {
                SelectedItem = Items.ToArray().ToList().FindLast((t) =>
                {
                    return t.ToString().IndexOf(this.Text) > -1;
                });
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// 사용 중인 모든 리소스를 정리합니다.
        /// </summary>
        /// <param name="disposing">관리되는 리소스를 삭제해야 하면 true이고, 그렇지 않으면 false입니다.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 구성 요소 디자이너에서 생성한 코드

        /// <summary>
        /// 디자이너 지원에 필요한 메서드입니다.
        /// 이 메서드의 내용을 코드 편집기로 수정하지 마십시오.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
