/*
 * Defines one complete colour-and-image skin for the POS and back-office screens by overriding the
 * Init hooks of ApplicationStyle. Most of these methods fill one of the base class's style lists
 * with hard-coded colours, fonts and image resources. Each list is keyed by a region, state,
 * module or tab value. The function-item methods build a settings source, look items up by their
 * numeric Name and pair each one with a normal, pressed and disabled image. No Init method reads
 * another's list, so they can run in any order, and running one again rebuilds only its own list.
 */
using DALLALIN.RMS.Skins.ControlStyles;
using DALLALIN.RMS.Skins.Imgs.peacock_blue;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Definitions;

namespace DALLALIN.RMS.Skins
{
    /// <summary>
    /// Subclass that gives concrete values to the style collections declared on ApplicationStyle.
    /// It keeps no fields of its own: every value ends up in a base-class property, either set in
    /// the constructor or filled by one of the protected Init overrides below.
    /// </summary>
    public class PeacockBlueApplicationStyle : ApplicationStyle
    {

        /// <summary>
        /// Only two colours are set here; everything else is filled by the Init overrides.
        /// MainThemeColor (0, 127, 116) is #007f74 in hex (0 → 00, 127 → 7F, 116 → 74). The same
        /// colour is passed later as a string to TryConvertUtil.ToColor for the Bottom button, the
        /// Bottom keyboard border and the Title region. A theme change therefore means editing both
        /// the numeric and the hex forms.
        /// </summary>
        public PeacockBlueApplicationStyle()
        {
            this.MainThemeColor = Color.FromArgb(0, 127, 116);
            // Each channel is 0xCC (204, 204, 204). This is the same value used as ForeColor for
            // Body collections, date pickers, keyboards, combo buttons and the Body text box
            // (#cccccc).
            this.POSDefaultLabelColor = Color.FromArgb(0xCC, 0xCC, 0xCC);
        }

        /// <summary>
        /// Builds the styles for list-like controls: one entry for the Body region and one for
        /// DialogBody. In both item styles the fore colour is the same whether or not an item is
        /// selected (0xC8C8C8). Selection therefore shows only as the back colour switching to
        /// 0x189C91, which is RGB 24, 156, 145 and the main selection accent of this skin.
        /// </summary>
        protected override void InitDefaultCollectionControlStyles()
        {
            // The null check followed by Clear keeps one list instance per skin. The first call
            // creates the list, and later calls empty and refill the same object, so calling the
            // method again never leaves duplicate entries. Nearly every Init method below opens
            // with this same pattern; only InitBMLeftMenuStyle and InitImgResources assign a
            // single object instead.
            if (this.DefaultCollectionControlStyles == null)
            {
                this.DefaultCollectionControlStyles = new List<DefaultCollectionControlStyle> { };
            }
            else
            {
                // Clearing instead of assigning a new list keeps the existing List object.
                // Anything already holding a reference to it sees the refilled contents rather
                // than an orphaned old list.
                this.DefaultCollectionControlStyles.Clear();
            }

            // Body entry: the back colour is (0x3B, 0x3C, 0x39) and the border is one step higher
            // on each channel (0x3C, 0x3D, 0x3A). The border is therefore almost the same shade as
            // the fill.
            this.DefaultCollectionControlStyles.Add(new DefaultCollectionControlStyle
            {
                RegionType = BodyOrDialogRegionType.Body,
                BorderColor = Color.FromArgb(0x3C, 0x3D, 0x3A),
                BackColor = Color.FromArgb(0x3B, 0x3C, 0x39),
                ForeColor = Color.FromArgb(0xCC, 0xCC, 0xCC),
                Font = ControlStyle.DefaultFont,
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(0x47, 0x47, 0x47),
                    ForeColor = Color.FromArgb(0xC8, 0xC8, 0xC8),
                    SelectedForeColor = Color.FromArgb(0xC8, 0xC8, 0xC8),
                    SelectedBackColor = Color.FromArgb(0x18, 0x9C, 0x91)
                }
            });

            // The DialogBody entry flips the scheme to a light grey back (0xD1) with near-black
            // text (0x06). It is the only one of the two entries that sets DisabledBackColor; the
            // Body entry leaves that property unset. Its items keep text 0xC8C8C8 on back 0xB5B5B5
            // and use the same selected back colour, 0x189C91, as the Body entry.
            this.DefaultCollectionControlStyles.Add(new DefaultCollectionControlStyle
            {
                RegionType = BodyOrDialogRegionType.DialogBody,
                BorderColor = Color.FromArgb(0x85, 0x85, 0x85),
                BackColor = Color.FromArgb(0xD1, 0xD1, 0xD1),
                ForeColor = Color.FromArgb(0x06, 0x06, 0x06),
                DisabledBackColor = Color.FromArgb(0x8B, 0x8B, 0x8B),
                Font = ControlStyle.DefaultFont,
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(0xB5, 0xB5, 0xB5),
                    ForeColor = Color.FromArgb(0xC8, 0xC8, 0xC8),
                    SelectedForeColor = Color.FromArgb(0xC8, 0xC8, 0xC8),
                    SelectedBackColor = Color.FromArgb(0x18, 0x9C, 0x91)
                }
            });
        }

        /// <summary>
        /// Registers a single DishDataStyle for the Dish region. ClickBackColor is the back colour
        /// darkened by 0x14 (20) on every channel. For example, red goes from 0xA7 (167) to 0x93
        /// (147), green from 0x85 to 0x71 and blue from 0x58 to 0x44.
        /// </summary>
        protected override void InitDishDataStyles()
        {
            if (this.DishDataStyles == null)
            {
                this.DishDataStyles = new List<DishDataStyle> { };
            }
            else
            {
                this.DishDataStyles.Clear();
            }

            this.DishDataStyles.Add(new DishDataStyle //点菜时的菜品区域
            {
                RegionType = DishDataResionType.Dish,
                BackColor = Color.FromArgb(0xA7, 0x85, 0x58),
                BelongPanelBackColor = Color.FromArgb(0x32, 0x32, 0x32),
                ClickBackColor = Color.FromArgb(0x93, 0x71, 0x44),
                ForeColor = Color.White
            });
        }
        /// <summary>
        /// Registers one DishCookStyle that covers both the cook-type chips and the cook-item
        /// panel. The item click background 0x7F5D30 is the item background 0xA78558 minus 0x28
        /// (40) on every channel: 0xA7 − 0x28 = 0x7F, 0x85 − 0x28 = 0x5D and 0x58 − 0x28 = 0x30.
        /// </summary>
        protected override void InitDishCookStyles()
        {
            if (this.DishCookStyles == null)
            {
                this.DishCookStyles = new List<DishCookStyle> { };
            }
            else
            {
                this.DishCookStyles.Clear();
            }

            // BelongBorderColor and CookItemBorderColor share 0xEEA200, the value also used for
            // selection borders in pop panels, paging containers and the PaymentFormPayType
            // button. The selected and unselected item backgrounds are both 0xA78558, and both
            // disabled fore colours are 0x282828. A selected item therefore differs from an
            // unselected one only through other properties of the style.
            this.DishCookStyles.Add(new DishCookStyle //点菜时菜品做法区域筹码
            {
                BelongBorderColor = Color.FromArgb(0xEE, 0xA2, 0x00),
                CookTypeBackColor = Color.FromArgb(60, 69, 76),
                CookTypeClickBackColor = Color.FromArgb(0x18, 0x9C, 0x91),
                CookTypeForeColor = Color.FromArgb(0x21, 0xB0, 0x9F),
                CookTypeClickForeColor = Color.FromArgb(0xEF, 0xF5, 0xF7),
                CookItemPanelBackColor = Color.FromArgb(50, 50, 48),
                CookItemBorderColor = Color.FromArgb(0xEE, 0xA2, 0x00),
                CookItemBorderColor2 = Color.FromArgb(0xA7, 0x85, 0x58),
                CookItemBackgroundColor = Color.FromArgb(0xA7, 0x85, 0x58),
                CookItemClickBackgroundColor = Color.FromArgb(0x7F, 0x5D, 0x30),
                CookItemSelectedBackgroundColor = Color.FromArgb(0xA7, 0x85, 0x58),
                CookItemDisabledForeColor = Color.FromArgb(0x28, 0x28, 0x28),
                CookItemSelDisabledForeColor = Color.FromArgb(0x28, 0x28, 0x28)
            });
        }

        /// <summary>
        /// Colours for items listed inside a completed package. The selected and click backgrounds
        /// are both 0x189C91 (24, 156, 145), the selection accent used across this skin. A focused
        /// item is marked by a separate border colour, 0xFFF600, rather than by its fill.
        /// </summary>
        protected override void InitPackageDoneDishStyles()
        {
            if (this.PackageDoneDishStyles == null)
            {
                this.PackageDoneDishStyles = new List<PackageDoneDishStyle> { };
            }
            else
            {
                this.PackageDoneDishStyles.Clear();
            }

            this.PackageDoneDishStyles.Add(new PackageDoneDishStyle
            {
                ForeColor = Color.White,
                ItemDefaultBackgroundColor = Color.FromArgb(0xA7, 0x85, 0x58),
                ItemSelectedBackgroundColor = Color.FromArgb(0x18, 0x9C, 0x91),
                ItemClickBackgroundColor = Color.FromArgb(0x18, 0x9C, 0x91),
                ItemFocusBorderColor = Color.FromArgb(0xFF, 0xF6, 0x00)
            });
        }

        /// <summary>
        /// Builds the order-dish grid style, covering the grid body, header, totals strip and
        /// per-row states. Header and total fonts come from ControlStyle.CreateDefaultFont at set
        /// sizes: 12.5 for the header, 12 for the total amount and 9.5 for the total label. The
        /// body font is DefaultFont. Colours are given partly as RGB triples and partly as hex
        /// strings through TryConvertUtil.ToColor. RowDishPropertyFontColor #a78558 is the same
        /// value as the dish back colour 0xA78558 in InitDishDataStyles.
        /// </summary>
        protected override void InitOrderDishGridStyles()
        {
            if (this.OrderDishGridStyles == null)
            {
                this.OrderDishGridStyles = new List<OrderDishGridStyle> { };
            }
            else
            {
                this.OrderDishGridStyles.Clear();
            }

            // BackColor, DisabledBackColor, RowBackColor and GridTotalBackColor are all 71, 71,
            // 71. Disabled grids and the totals strip therefore share the row background, and only
            // the text turns grey when disabled. RowSelBackColor 24, 156, 145 is the same accent
            // as hex 0x189C91. BackgroundImg is set to null explicitly rather than left unset.
            this.OrderDishGridStyles.Add(new OrderDishGridStyle
            {
                RegionType = OrderDishResionType.OrderDish,
                BackColor = Color.FromArgb(71, 71, 71),
                BorderColor = Color.FromArgb(50, 50, 50),
                ForeColor = Color.White,
                BackgroundImg = null,
                Font = ControlStyle.DefaultFont,
                DisabledForeColor = Color.Gray,
                DisabledBackColor = Color.FromArgb(71, 71, 71),

                GridHeadFont = ControlStyle.CreateDefaultFont(12.5f),
                GridHeadForeColor = Color.White,
                GridHeadBackColor = Color.FromArgb(0x3C, 0x4F, 0x4C),

                GridTotalBackColor = Color.FromArgb(71, 71, 71),
                GridTotalAmountFont = ControlStyle.CreateDefaultFont(12f),
                GridTotalAmountForeColor = Color.FromArgb(0xF9, 0x8E, 0x00),
                GridTotalFont = ControlStyle.CreateDefaultFont(9.5f),
                GridTotalForeColor = Color.FromArgb(0xA4, 0xA4, 0xA4),

                TopLineColor = Color.FromArgb(50, 50, 48),
                RowDishTextColor = Color.FromArgb(221, 221, 221),
                RowBackColor = Color.FromArgb(71, 71, 71),
                RowDishPropertyFontColor = TryConvertUtil.ToColor("#a78558"),
                RowSelFontColor = Color.FromArgb(221, 221, 221),
                RowSelBackColor = Color.FromArgb(24, 156, 145),
                RowHasDoneBackColor = TryConvertUtil.ToColor("#3f3f3f"),
                RowHasDoneDishTextColor = Color.FromArgb(181, 181, 181),
                RowDoDoneDishLineColor = TryConvertUtil.ToColor("#777777")

            });
        }

        /// <summary>
        /// Date pickers copy the Body and DialogBody colours of the collection styles above, value
        /// for value, including the DialogBody-only DisabledBackColor 0x8B8B8B. Both entries use
        /// the same drop-down icon resource, so a change to the icon affects both regions together.
        /// </summary>
        protected override void InitDateTimePickerStyles()
        {
            if (this.DateTimePickerStyles == null)
            {
                this.DateTimePickerStyles = new List<DateTimePickerStyle> { };
            }
            else
            {
                this.DateTimePickerStyles.Clear();
            }

            // The Body picker keeps the same near-invisible border as the Body collection: (0x3C,
            // 0x3D, 0x3A) against a fill of (0x3B, 0x3C, 0x39).
            this.DateTimePickerStyles.Add(new DateTimePickerStyle
            {
                RegionType = BodyOrDialogRegionType.Body,
                BorderColor = Color.FromArgb(0x3C, 0x3D, 0x3A),
                BackColor = Color.FromArgb(0x3B, 0x3C, 0x39),
                ForeColor = Color.FromArgb(0xCC, 0xCC, 0xCC),
                Font = ControlStyle.DefaultFont,
                DropDownIcon = PeacockBluePOS.date_normal
            });

            this.DateTimePickerStyles.Add(new DateTimePickerStyle
            {
                RegionType = BodyOrDialogRegionType.DialogBody,
                BorderColor = Color.FromArgb(0x85, 0x85, 0x85),
                BackColor = Color.FromArgb(0xD1, 0xD1, 0xD1),
                ForeColor = Color.FromArgb(0x06, 0x06, 0x06),
                DisabledBackColor = Color.FromArgb(0x8B, 0x8B, 0x8B),
                Font = ControlStyle.DefaultFont,
                DropDownIcon = PeacockBluePOS.date_normal
            });
        }

        /// <summary>
        /// Fills LabelOrCheckBoxStyles with one entry for each LabelRegionType used here: Title,
        /// Body, DialogBody, OrderDishTotal, Status, CommonHighlight, SpecialHighlight and
        /// Waitting, eight in all with none repeated.
        /// </summary>
        protected override void InitLabelStyles()
        {
            if (this.LabelOrCheckBoxStyles == null)
            {
                this.LabelOrCheckBoxStyles = new List<LabelStyle> { };
            }
            else
            {
                this.LabelOrCheckBoxStyles.Clear();
            }

            // Title is the only bold label, built with CreateDefaultFont(12f, FontStyle.Bold).
            // Body, DialogBody, OrderDishTotal and Status use the plain DefaultFont.
            this.LabelOrCheckBoxStyles.Add(new LabelStyle
            {
                RegionType = LabelRegionType.Title,
                ForeColor = Color.FromArgb(255, 255, 255),
                Font = ControlStyle.CreateDefaultFont(12f, FontStyle.Bold)
            });

            this.LabelOrCheckBoxStyles.Add(new LabelStyle
            {
                RegionType = LabelRegionType.Body,
                ForeColor = Color.FromArgb(255, 255, 255),
                Font = ControlStyle.DefaultFont
            });


            // DialogBody labels use black text, matching the light dialog back colours defined in
            // the other DialogBody entries. The Body and Title labels use white, 255, 255, 255.
            this.LabelOrCheckBoxStyles.Add(new LabelStyle
            {
                RegionType = LabelRegionType.DialogBody,
                ForeColor = Color.Black,
                Font = ControlStyle.DefaultFont
            });

            this.LabelOrCheckBoxStyles.Add(new LabelStyle
            {
                RegionType = LabelRegionType.OrderDishTotal,
                ForeColor = Color.FromArgb(255, 255, 255),
                Font = ControlStyle.DefaultFont
            });

            // Status text is 88, 88, 88. The Status region's own back colour, set in
            // InitRegionStyle, is 25, 43, 40, and its ForeColor there is #515452.
            this.LabelOrCheckBoxStyles.Add(new LabelStyle
            {
                RegionType = LabelRegionType.Status,
                ForeColor = Color.FromArgb(88, 88, 88),
                Font = ControlStyle.DefaultFont
            });


            // CommonHighlight and SpecialHighlight share the fore colour 249, 143, 0 and differ
            // only in font size: 11 here and 18 for SpecialHighlight.
            this.LabelOrCheckBoxStyles.Add(new LabelStyle
            {
                RegionType = LabelRegionType.CommonHighlight,
                ForeColor = Color.FromArgb(249, 143, 0),
                Font = ControlStyle.CreateDefaultFont(11f)
            });

            this.LabelOrCheckBoxStyles.Add(new LabelStyle
            {
                RegionType = LabelRegionType.SpecialHighlight,
                ForeColor = Color.FromArgb(249, 143, 0),
                Font = ControlStyle.CreateDefaultFont(18f)
            });


            // The Waitting entry sets no Font, so it carries whatever default LabelStyle has.
            // Every other label entry in this method sets one explicitly.
            this.LabelOrCheckBoxStyles.Add(new LabelStyle { RegionType = LabelRegionType.Waitting, ForeColor = Color.FromArgb(224, 224, 224) });

        }

        /// <summary>
        /// Two combo-box drop-button styles, one per region. They differ in image set and text
        /// colour. Each supplies a normal background image and a pressed one,
        /// SelectedBackgroundImg, taken from the PeacockBluePOS resources.
        /// </summary>
        protected override void InitComboxPopButtonStyles()
        {
            if (this.ComboxPopButtonStyles == null)
            {
                this.ComboxPopButtonStyles = new List<SelectedControlStyle> { };
            }
            else
            {
                this.ComboxPopButtonStyles.Clear();
            }

            this.ComboxPopButtonStyles.Add(new SelectedControlStyle //combobox下拉按钮
            {
                RegionType = RegionType.Body,
                BackgroundImg = PeacockBluePOS.xialakuang_normal,
                SelectedBackgroundImg = PeacockBluePOS.xialakuang_pressed,
                ForeColor = Color.FromArgb(0xCC, 0xCC, 0xCC),
                Font = ControlStyle.DefaultFont
            });

            this.ComboxPopButtonStyles.Add(new SelectedControlStyle //combobox下拉按钮
            {
                RegionType = RegionType.DialogBody,
                BackgroundImg = PeacockBluePOS.tanchuang_xialakuang_normal,
                SelectedBackgroundImg = PeacockBluePOS.tanchuang_xialakuang_pressed,
                ForeColor = Color.Black,
                Font = ControlStyle.DefaultFont
            });
        }

        /// <summary>
        /// Key styles for three regions. Only the DialogBody entry sets Width (96); the others
        /// leave it unset. The Body keys use a light border #E1DFE0 with back 1, 141, 142 and
        /// switch to 146, 201, 22 when selected.
        /// </summary>
        protected override void InitKeyboardStyles()
        {
            if (this.KeyboardStyles == null)
            {
                this.KeyboardStyles = new List<SelectedControlStyle> { };
            }
            else
            {
                this.KeyboardStyles.Clear();
            }

            this.KeyboardStyles.Add(new SelectedControlStyle
            {
                RegionType = RegionType.Body,
                BorderColor = TryConvertUtil.ToColor("#E1DFE0"),
                ForeColor = Color.FromArgb(0xCC, 0xCC, 0xCC),
                Font = ControlStyle.DefaultFont,
                BackColor = Color.FromArgb(1, 141, 142),
                SelectedBackColor = Color.FromArgb(146, 201, 22),
            });

            // The dialog keyboard back 0x6F7279 and selected back 0x4E5655 are the same values as
            // the DialogBody button's #6f7279 and #4E5655. Dialog keys and dialog buttons
            // therefore look alike.
            this.KeyboardStyles.Add(new SelectedControlStyle
            {
                RegionType = RegionType.DialogBody,
                BorderColor = Color.FromArgb(40, 40, 38),
                ForeColor = Color.FromArgb(0xCC, 0xCC, 0xCC),
                Font = ControlStyle.DefaultFont,
                BackColor = Color.FromArgb(0x6F, 0x72, 0x79),
                SelectedBackColor = Color.FromArgb(0x4E, 0x56, 0x55),
                Width = 96
            });

            // The Bottom keys use the theme colour #007f74 as their border. Their selected back,
            // 0x00675E, is the same value as the Bottom button's selected and hover colour
            // #00675e.
            this.KeyboardStyles.Add(new SelectedControlStyle
            {
                RegionType = RegionType.Bottom,
                BorderColor = TryConvertUtil.ToColor("#007f74"),
                ForeColor = Color.FromArgb(0xCC, 0xCC, 0xCC),
                Font = ControlStyle.DefaultFont,
                BackColor = Color.FromArgb(0x86, 0x86, 0x86),
                SelectedBackColor = Color.FromArgb(0x00, 0x67, 0x5E),
            });
        }

        /// <summary>
        /// A single pop-panel style for the Body region. Its item back colour is 31, 187, 166
        /// whether or not the item is selected, so selection shows only through the border:
        /// DrawBorderWhenSeleced is on, with border colour 0xEEA200. Disabled items switch to a
        /// grey back with white text.
        /// </summary>
        protected override void InitPopPanelStyles()
        {
            if (this.PopPanelStyles == null)
            {
                this.PopPanelStyles = new List<PopPanelStyle> { };
            }
            else
            {
                this.PopPanelStyles.Clear();
            }

            this.PopPanelStyles.Add(new PopPanelStyle
            {
                RegionType = RegionType.Body,
                BackColor = Color.FromArgb(60, 69, 76),
                BorderColor = Color.FromArgb(0x2A, 0x2F, 0x35),
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(31, 187, 166),
                    ForeColor = Color.White,
                    SelectedBackColor = Color.FromArgb(31, 187, 166),
                    Font = ControlStyle.CreateDefaultFont(12f),
                    SelectedForeColor = Color.White,
                    DrawBorderWhenSeleced = true,
                    BorderColorWhenSeleced = Color.FromArgb(0xEE, 0xA2, 0x00),
                    DisabledBackColor = Color.Gray,
                    DisabledForeColor = Color.White
                }
            });
        }

        /// <summary>
        /// Three text-box styles. Highlight is a BodyOrDialogRegionType value that this class uses
        /// only in this list; the other BodyOrDialogRegionType lists here have only Body and
        /// DialogBody. All three entries share the placeholder colour DefaultMessageColor #808080.
        /// </summary>
        protected override void InitTextBoxStyles()
        {
            if (this.TextBoxStyles == null)
            {
                this.TextBoxStyles = new List<TextBoxStyle> { };
            }
            else
            {
                this.TextBoxStyles.Clear();
            }

            // The text colour here is light grey (#cccccc) on a dark back colour.
            this.TextBoxStyles.Add(new TextBoxStyle
            {
                RegionType = BodyOrDialogRegionType.Body,
                BorderColor = TryConvertUtil.ToColor("#3c3d3a"),
                BackColor = TryConvertUtil.ToColor("#3b3c39"),
                ForeColor = TryConvertUtil.ToColor("#cccccc"),
                DefaultMessageColor = TryConvertUtil.ToColor("#808080"),
                Font = ControlStyle.DefaultFont
            });

            // The DialogBody text box uses black text on #e4e4e4 and sets its own disabled
            // colours, #d1d1d1 back with #969898 text. The Body entry above sets neither.
            this.TextBoxStyles.Add(new TextBoxStyle
            {
                RegionType = BodyOrDialogRegionType.DialogBody,
                BorderColor = TryConvertUtil.ToColor("#808080"),
                BackColor = TryConvertUtil.ToColor("#e4e4e4"),
                ForeColor = TryConvertUtil.ToColor("#000000"),
                DefaultMessageColor = TryConvertUtil.ToColor("#808080"),
                DisabledBackColor = TryConvertUtil.ToColor("#d1d1d1"),
                DisabledForeColor = TryConvertUtil.ToColor("#969898"),
                Font = ControlStyle.DefaultFont
            });
            // The Highlight text box keeps its back colour when disabled (#616b77 in both states)
            // and only dims the text to #8f98a3. The payment-form buttons use the same pair for
            // their disabled state.
            this.TextBoxStyles.Add(new TextBoxStyle
            {
                RegionType = BodyOrDialogRegionType.Highlight,
                BorderColor = TryConvertUtil.ToColor("#3C3D3A"),
                BackColor = TryConvertUtil.ToColor("#616b77"),
                ForeColor = TryConvertUtil.ToColor("#D2D5D4"),
                DefaultMessageColor = TryConvertUtil.ToColor("#808080"),
                Font = ControlStyle.DefaultFont,
                DisabledBackColor = TryConvertUtil.ToColor("#616b77"),
                DisabledForeColor = TryConvertUtil.ToColor("#8f98a3")
            });
        }

        /// <summary>
        /// Fills ButtonStyles with one entry for each of twelve ButtonRegionType values, none
        /// repeated. Many entries share one scheme: a base colour, plus one darker shade used for
        /// both the selected and the hover back. For example, the base #a78558 goes to #866b46, and
        /// the base #007f74 goes to #00675e.
        /// </summary>
        protected override void InitButtonStyles()
        {
            if (this.ButtonStyles == null)
            {
                this.ButtonStyles = new List<ButtonStyle> { };
            }
            else
            {
                this.ButtonStyles.Clear();
            }

            // Body buttons leave DisabledBackColor unset and only set a disabled text colour,
            // #9b9b9b. Bottom and Page, by contrast, keep the enabled back colour when disabled.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.Body,
                ForeColor = TryConvertUtil.ToColor("#f0ebe5"),
                BackColor = TryConvertUtil.ToColor("#a78558"),
                BorderColor = TryConvertUtil.ToColor("#a78558"),
                SelectedBackColor = TryConvertUtil.ToColor("#866b46"),
                SelectedForeColor = TryConvertUtil.ToColor("#cccccc"),
                HoverBackColor = TryConvertUtil.ToColor("#866b46"),
                HoverForeColor = TryConvertUtil.ToColor("#cccccc"),
                DisabledForeColor = TryConvertUtil.ToColor("#9b9b9b"),
                Font = ControlStyle.DefaultFont
            });

            // Bottom buttons use the theme colour #007f74, the constructor's MainThemeColor, for
            // both back and border. They keep it when disabled and dim only the text, from #f9fbfb
            // to #4a938c.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.Bottom,
                BackColor = TryConvertUtil.ToColor("#007f74"),
                BorderColor = TryConvertUtil.ToColor("#007f74"),
                ForeColor = TryConvertUtil.ToColor("#f9fbfb"),
                SelectedBackColor = TryConvertUtil.ToColor("#00675e"),
                SelectedForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                HoverBackColor = TryConvertUtil.ToColor("#00675e"),
                HoverForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                DisabledBackColor = TryConvertUtil.ToColor("#007f74"),
                DisabledForeColor = TryConvertUtil.ToColor("#4a938c"),
                Font = ControlStyle.DefaultFont
            });

            // Page buttons reuse the Body palette (#a78558 with #866b46 for selected and hover)
            // but use #f9fbfb text. Unlike Body, they define a full disabled state, with the same
            // back colour and text dimmed to #cc9d5b.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.Page,
                BackColor = TryConvertUtil.ToColor("#a78558"),
                BorderColor = TryConvertUtil.ToColor("#a78558"),
                ForeColor = TryConvertUtil.ToColor("#f9fbfb"),
                SelectedBackColor = TryConvertUtil.ToColor("#866b46"),
                SelectedForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                HoverBackColor = TryConvertUtil.ToColor("#866b46"),
                HoverForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                DisabledBackColor = TryConvertUtil.ToColor("#a78558"),
                DisabledForeColor = TryConvertUtil.ToColor("#cc9d5b"),
                Font = ControlStyle.DefaultFont
            });

            // DialogBody buttons are the only entry with a 15-point font. Hover back and fore
            // equal the normal ones (#6f7279 and white), and so do the disabled ones, so only the
            // selected back #4E5655 changes the look.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.DialogBody,
                BackColor = TryConvertUtil.ToColor("#6f7279"),
                BorderColor = TryConvertUtil.ToColor("#cccccc"),
                ForeColor = Color.White,
                SelectedBackColor = TryConvertUtil.ToColor("#4E5655"),
                SelectedForeColor = Color.White,
                HoverBackColor = TryConvertUtil.ToColor("#6f7279"),
                HoverForeColor = Color.White,
                DisabledBackColor = TryConvertUtil.ToColor("#6f7279"),
                DisabledForeColor = Color.White,
                Font = ControlStyle.CreateDefaultFont(15f)
            });

            // PaymentFormFunc and the PaymentFormSettlement entry after it carry identical values
            // but are separate entries, so editing one does not change the other. Neither sets
            // BorderColor or hover colours.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.PaymentFormFunc,
                BackColor = TryConvertUtil.ToColor("#616b77"),
                ForeColor = TryConvertUtil.ToColor("#FEFEFD"),
                SelectedBackColor = TryConvertUtil.ToColor("#4e565f"),
                SelectedForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                DisabledBackColor = TryConvertUtil.ToColor("#616b77"),
                DisabledForeColor = TryConvertUtil.ToColor("#8f98a3"),
                Font = ControlStyle.DefaultFont
            });

            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.PaymentFormSettlement,
                BackColor = TryConvertUtil.ToColor("#616b77"),
                ForeColor = TryConvertUtil.ToColor("#FEFEFD"),
                SelectedBackColor = TryConvertUtil.ToColor("#4e565f"),
                SelectedForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                DisabledBackColor = TryConvertUtil.ToColor("#616b77"),
                DisabledForeColor = TryConvertUtil.ToColor("#8f98a3"),
                Font = ControlStyle.DefaultFont
            });

            // OrderDishFunc is the only button entry that sets ShowBottomLine and BottomLineImg.
            // Its selected back #1fbca6 is RGB 31, 188, 166, the same colour the paging containers
            // use for selected items.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.OrderDishFunc,
                BackColor = TryConvertUtil.ToColor("#3b464b"),
                ForeColor = TryConvertUtil.ToColor("#ffffff"),
                SelectedBackColor = TryConvertUtil.ToColor("#1fbca6"),
                SelectedForeColor = TryConvertUtil.ToColor("#d9dada"),
                DisabledBackColor = TryConvertUtil.ToColor("#616b77"),
                DisabledForeColor = TryConvertUtil.ToColor("#8f98a3"),
                ShowBottomLine = true, //是否显示指定的下划线
                BottomLineImg = PeacockBluePOS.line,
                Font = ControlStyle.DefaultFont
            });

            // OrderDishKeyboard repeats the Bottom palette value for value (#007f74, #00675e,
            // #4a938c). Only the font differs: bold at size 12 instead of DefaultFont.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.OrderDishKeyboard,
                BackColor = TryConvertUtil.ToColor("#007f74"),
                BorderColor = TryConvertUtil.ToColor("#007f74"),
                ForeColor = TryConvertUtil.ToColor("#f9fbfb"),
                SelectedBackColor = TryConvertUtil.ToColor("#00675e"),
                SelectedForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                HoverBackColor = TryConvertUtil.ToColor("#00675e"),
                HoverForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                DisabledBackColor = TryConvertUtil.ToColor("#007f74"),
                DisabledForeColor = TryConvertUtil.ToColor("#4a938c"),
                Font = ControlStyle.CreateDefaultFont(12f, FontStyle.Bold)
            });

            // PaymentFormPayType copies the Body palette but keeps the enabled text colour #f0ebe5
            // when disabled. It adds a selection border in #eea200, the same colour used for
            // selection borders in pop panels and paging containers.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.PaymentFormPayType,
                ForeColor = TryConvertUtil.ToColor("#f0ebe5"),
                BackColor = TryConvertUtil.ToColor("#a78558"),
                BorderColor = TryConvertUtil.ToColor("#a78558"),
                SelectedBackColor = TryConvertUtil.ToColor("#866b46"),
                SelectedForeColor = TryConvertUtil.ToColor("#cccccc"),
                HoverBackColor = TryConvertUtil.ToColor("#866b46"),
                HoverForeColor = TryConvertUtil.ToColor("#cccccc"),
                DisabledForeColor = TryConvertUtil.ToColor("#f0ebe5"),
                Font = ControlStyle.DefaultFont,
                DrawBorderWhenSeleced = true,
                BorderColorWhenSeleced = TryConvertUtil.ToColor("#eea200")
            });

            // This font is built with new Font(ControlStyle.DefaultFont.FontFamily, 18), so only
            // the family comes from DefaultFont. That System.Drawing constructor uses regular
            // style and point units, so the result is 18 pt regular whatever DefaultFont's own
            // style is. This is the only payment entry with hover colours, #866b46 and #cccccc,
            // borrowed from the Body palette.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.PaymentFormSettlementForSnack,
                BackColor = TryConvertUtil.ToColor("#616b77"),
                ForeColor = TryConvertUtil.ToColor("#FEFEFD"),
                HoverBackColor = TryConvertUtil.ToColor("#866b46"),
                HoverForeColor = TryConvertUtil.ToColor("#cccccc"),
                SelectedBackColor = TryConvertUtil.ToColor("#4e565f"),
                SelectedForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                DisabledBackColor = TryConvertUtil.ToColor("#616b77"),
                DisabledForeColor = TryConvertUtil.ToColor("#8f98a3"),
                Font = new Font(ControlStyle.DefaultFont.FontFamily, 18)
            });

            // SnackSettleFunc reuses the OrderDishFunc colours but has no bottom line. Instead it
            // draws a selection border 3 units wide (DrawBorderWidth = 3f) in #ff4800. The other
            // bordered entries leave DrawBorderWidth unset.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.SnackSettleFunc,
                BackColor = TryConvertUtil.ToColor("#3b464b"),
                ForeColor = TryConvertUtil.ToColor("#ffffff"),
                SelectedBackColor = TryConvertUtil.ToColor("#1fbca6"),
                SelectedForeColor = TryConvertUtil.ToColor("#d9dada"),
                DisabledBackColor = TryConvertUtil.ToColor("#616b77"),
                DisabledForeColor = TryConvertUtil.ToColor("#8f98a3"),
                Font = ControlStyle.DefaultFont,
                DrawBorderWhenSeleced = true,
                DrawBorderWidth = 3f,
                BorderColorWhenSeleced = TryConvertUtil.ToColor("#ff4800")
            });

            // SnackSettlePayment copies the PaymentFormFunc colours and adds the same 3-unit
            // #ff4800 selection border. It sets no Font, unlike every other button entry in this
            // method.
            this.ButtonStyles.Add(new ButtonStyle
            {
                RegionType = ButtonRegionType.SnackSettlePayment,
                BackColor = TryConvertUtil.ToColor("#616b77"),
                ForeColor = TryConvertUtil.ToColor("#FEFEFD"),
                SelectedBackColor = TryConvertUtil.ToColor("#4e565f"),
                SelectedForeColor = TryConvertUtil.ToColor("#CCCCCC"),
                DisabledBackColor = TryConvertUtil.ToColor("#616b77"),
                DisabledForeColor = TryConvertUtil.ToColor("#8f98a3"),
                DrawBorderWhenSeleced = true,
                DrawBorderWidth = 3f,
                BorderColorWhenSeleced = TryConvertUtil.ToColor("#ff4800")
            });

        }

        /// <summary>
        /// Two data-grid styles, Body and DialogBody. Each has its own Header, a plain
        /// ControlStyle, and Row, a SelectedControlStyle, built inline. Header and row fonts are
        /// both CreateDefaultFont(10f).
        /// </summary>
        protected override void InitGridStyles()
        {
            if (this.GridStyles == null)
            {
                this.GridStyles = new List<GridStyle> { };
            }
            else
            {
                this.GridStyles.Clear();
            }


            // In the Body grid the row back equals the grid back (#474747). Selected rows switch
            // to #189c91 and keep the text colour #C8C8C8, so selection is shown by the fill
            // alone.
            this.GridStyles.Add(new GridStyle
            {
                RegionType = BodyOrDialogRegionType.Body,
                BackColor = TryConvertUtil.ToColor("#474747"),
                ForeColor = TryConvertUtil.ToColor("#C8C8C8"),
                GridColor = TryConvertUtil.ToColor("#6C6C6C"),
                BorderColor = TryConvertUtil.ToColor("#252623"),
                Header = new ControlStyle
                {
                    BackColor = TryConvertUtil.ToColor("#3C454C"),
                    ForeColor = TryConvertUtil.ToColor("#C8C8C8"),
                    Font = ControlStyle.CreateDefaultFont(10f)
                },
                Row = new SelectedControlStyle
                {
                    BackColor = TryConvertUtil.ToColor("#474747"),
                    ForeColor = TryConvertUtil.ToColor("#C8C8C8"),
                    SelectedForeColor = TryConvertUtil.ToColor("#C8C8C8"),
                    SelectedBackColor = TryConvertUtil.ToColor("#189c91"),
                    Font = ControlStyle.CreateDefaultFont(10f),
                }
            });

            // DialogBody grid rows use dark text #363636 on #B5B5B5 and switch to the lighter
            // #C8C8C8 text only when selected, on the #189c91 accent. The grid-level ForeColor
            // stays #C8C8C8.
            this.GridStyles.Add(new GridStyle
            {
                RegionType = BodyOrDialogRegionType.DialogBody,
                BackColor = TryConvertUtil.ToColor("#B5B5B5"),
                ForeColor = TryConvertUtil.ToColor("#C8C8C8"),
                GridColor = TryConvertUtil.ToColor("#9B9B9B"),
                BorderColor = TryConvertUtil.ToColor("#808080"),
                Header = new ControlStyle
                {
                    BackColor = TryConvertUtil.ToColor("#3B464B"),
                    ForeColor = TryConvertUtil.ToColor("#C8C8C8"),
                    Font = ControlStyle.CreateDefaultFont(10f)
                },
                Row = new SelectedControlStyle
                {
                    BackColor = TryConvertUtil.ToColor("#B5B5B5"),
                    ForeColor = TryConvertUtil.ToColor("#363636"),
                    SelectedForeColor = TryConvertUtil.ToColor("#C8C8C8"),
                    SelectedBackColor = TryConvertUtil.ToColor("#189c91"),
                    Font = ControlStyle.CreateDefaultFont(10f),
                }
            });

        }

        /// <summary>
        /// Maps each POSModuleNames value used here to a normal, pressed and disabled background
        /// image. There are nineteen entries, and each module appears once. The function-item lists
        /// below reuse many of these same image resources under numeric Name keys instead of module
        /// names.
        /// </summary>
        protected override void InitModuleStyle()
        {
            if (this.ModuleButtonStyles == null)
            {
                this.ModuleButtonStyles = new List<ModuleButtonStyle> { };
            }
            else
            {
                this.ModuleButtonStyles.Clear();
            }

            // Each module entry takes its three images from one resource stem with _normal,
            // _pressed and _disabled suffixes. Adding a module means supplying all three
            // resources.
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.Book,
                BackgroundImg = PeacockBluePOS.btn_yuding_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_yuding_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_yuding_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.MemberManagement,
                BackgroundImg = PeacockBluePOS.btn_huiygl_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_huiygl_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_huiygl_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.CreditManagement,
                BackgroundImg = PeacockBluePOS.btn_guazgl_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_guazgl_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_guazgl_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.FindOrder,
                BackgroundImg = PeacockBluePOS.btn_chadan_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_chadan_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_chadan_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.Payment,
                BackgroundImg = PeacockBluePOS.btn_shouyin_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_shouyin_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_shouyin_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.Report,
                BackgroundImg = PeacockBluePOS.btn_baobiao_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_baobiao_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_baobiao_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.Setting,
                BackgroundImg = PeacockBluePOS.btn_benjishezhi_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_benjishezhi_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_benjishezhi_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.DaySettlement,
                BackgroundImg = PeacockBluePOS.btn_rijie_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_rijie_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_rijie_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.Settlement,
                BackgroundImg = PeacockBluePOS.btn_jiaoban_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_jiaoban_pressed ,
                DisabledBackgroundImg = PeacockBluePOS.btn_jiaoban_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.More,
                BackgroundImg = PeacockBluePOS.btn_gengduo_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_gengduo_pressed ,
                DisabledBackgroundImg = PeacockBluePOS.btn_gengduo_disabled
            });
            // LogOut uses the btn_zhuxiao_big set. The floor and cash lists bind the same three
            // images to their appended Name 100 item, and the cross-dish list binds them to its
            // Name 8 item.
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.LogOut,
                BackgroundImg = PeacockBluePOS.btn_zhuxiao_big_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_zhuxiao_big_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_zhuxiao_big_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.ChangeSnakeMode,
                BackgroundImg = PeacockBluePOS.btn_qiehuankuaican_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_qiehuankuaican_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_qiehuankuaican_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.GroupOpen,
                BackgroundImg = PeacockBluePOS.btn_tuantikaitai_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_tuantikaitai_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_tuantikaitai_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.PayCreditBill,
                BackgroundImg = PeacockBluePOS.btn_guazhanghuankuang_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_guazhanghuankuang_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_guazhanghuankuang_disabled
            });

            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.EditPassword,
                BackgroundImg = PeacockBluePOS.btn_xiugaimima_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_xiugaimima_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_xiugaimima_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.SaleOut,
                BackgroundImg = PeacockBluePOS.btn_guqing_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_guqing_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_guqing_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.MemberSendCard,
                BackgroundImg = PeacockBluePOS.btn_huiyuanfaka_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_huiyuanfaka_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_huiyuanfaka_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.ScoreExchange,
                BackgroundImg = PeacockBluePOS.btn_jifenduihuan_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_jifenduihuan_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_jifenduihuan_disabled
            });
            this.ModuleButtonStyles.Add(new ModuleButtonStyle
            {
                ModuleName = POSModuleNames.DownLoadImage,
                BackgroundImg = PeacockBluePOS.btn_xiazaitup_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_xiazaitup_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_xiazaitup_disabled
            });
        }

        /// <summary>
        /// Builds the floor page's function-button images. It creates a FloorPageFuncSelfSetting,
        /// keeps only the items whose Parent.Name is 999, 0 or 5, and then finds each button in
        /// that filtered list by its own numeric Name. Each found item is paired with an image
        /// triple. The result has sixteen entries.
        /// </summary>
        protected override void InitFloorFuncItemStyle()
        {
            if (this.FloorFuncItemButtonStyles == null)
            {
                this.FloorFuncItemButtonStyles = new List<FuncItemButtonStyle> { };
            }
            else
            {
                this.FloorFuncItemButtonStyles.Clear();
            }

            // FindAll returns a new list, so the item added on the next line goes into this copy
            // and not into DataSouce. The filter reads Parent.Name, so every item needs a non-null
            // Parent or the lambda throws NullReferenceException. The lookups below compare the
            // item's own Name, which is a different field.
            var funcItems = (new FloorPageFuncSelfSetting()).DataSouce.FindAll(f => f.Parent.Name == 999 || f.Parent.Name == 0 || f.Parent.Name == 5);
            funcItems.Add(new FuncItem(true) { Name = 100 });//注销功能

            // List.Find returns the first match in list order, or the element type's default value
            // when nothing matches. The Name 100 item was appended last, so it is the one found
            // only if no filtered item before it also has Name 100.
            var logoutBtn = funcItems.Find(l => l.Name == 100);
            // The style is added even when the lookup finds nothing, leaving FucItemName at that
            // default value. The same holds for every lookup in this method and in the cash and
            // cross-dish methods.
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = logoutBtn,
                BackgroundImg = PeacockBluePOS.btn_zhuxiao_big_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_zhuxiao_big_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_zhuxiao_big_disabled
            });
            // Keys here are Name values from the floor source. Name 4 gets the image set that
            // InitModuleStyle binds to POSModuleNames.Book.
            var bookBtn = funcItems.Find(l => l.Name == 4);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = bookBtn,
                BackgroundImg = PeacockBluePOS.btn_yuding_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_yuding_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_yuding_disabled
            });
            // Name 2 gets the image set used for POSModuleNames.FindOrder; the cash list binds the
            // same images to its Name 1.
            var emptyBtn = funcItems.Find(l => l.Name == 2);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = emptyBtn,
                BackgroundImg = PeacockBluePOS.btn_chadan_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_chadan_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_chadan_disabled
            });
            // Name 7 gets the POSModuleNames.Payment images.
            var rmbCard = funcItems.Find(l => l.Name == 7);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = rmbCard,
                BackgroundImg = PeacockBluePOS.btn_shouyin_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_shouyin_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_shouyin_disabled
            });
            // Name 1 gets the POSModuleNames.Report images. In the cash list, Name 1 maps to
            // different images, because each list searches its own source.
            var reportBtn = funcItems.Find(l => l.Name == 1);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = reportBtn,
                BackgroundImg = PeacockBluePOS.btn_baobiao_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_baobiao_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_baobiao_disabled
            });
            // Name 9 gets the POSModuleNames.Setting images, which the cash list binds to Name 17
            // and the cross-dish list to Name 5.
            var sysSettingBtn = funcItems.Find(l => l.Name == 9);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = sysSettingBtn,
                BackgroundImg = PeacockBluePOS.btn_benjishezhi_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_benjishezhi_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_benjishezhi_disabled
            });
            // 5 also appears in the Parent filter above, but here it is matched against the item's
            // own Name. If several filtered items share Name 5, the first one in list order wins.
            // Name 5 gets the POSModuleNames.More images, just as in the cash list.
            var MoreBtn = funcItems.Find(l => l.Name == 5);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = MoreBtn,
                BackgroundImg = PeacockBluePOS.btn_gengduo_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_gengduo_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_gengduo_disabled
            });
            // Name 8 gets the POSModuleNames.ChangeSnakeMode images; the cash list uses Name 14
            // and the cross-dish list Name 4 for the same set.
            var switchFastMdlBtn = funcItems.Find(l => l.Name == 8);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = switchFastMdlBtn,
                BackgroundImg = PeacockBluePOS.btn_qiehuankuaican_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_qiehuankuaican_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_qiehuankuaican_disabled
            });
            // Name 3 gets the POSModuleNames.GroupOpen images.
            var banquetOpenBtn = funcItems.Find(l => l.Name == 3);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = banquetOpenBtn,
                BackgroundImg = PeacockBluePOS.btn_tuantikaitai_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_tuantikaitai_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_tuantikaitai_disabled
            });
            // Name 10 gets the POSModuleNames.EditPassword images, which the cash list binds to
            // Name 22.
            var updatePwdBtn = funcItems.Find(l => l.Name == 10);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = updatePwdBtn,
                BackgroundImg = PeacockBluePOS.btn_xiugaimima_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_xiugaimima_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_xiugaimima_disabled
            });
            // Name 6 gets the POSModuleNames.SaleOut images, which are bound to Name 13 in the
            // cash list and Name 3 in the cross-dish list.
            var unLockedBtn = funcItems.Find(l => l.Name == 6);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = unLockedBtn,
                BackgroundImg = PeacockBluePOS.btn_guqing_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_guqing_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_guqing_disabled
            });
            // Name 12 uses the btn_banjichuda images, which no module button in InitModuleStyle
            // uses.
            var checkupsBtn = funcItems.Find(l => l.Name == 12);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = checkupsBtn,
                BackgroundImg = PeacockBluePOS.btn_banjichuda_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_banjichuda_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_benjishezhi_disabled
            });
            // Name 0 gets the btn_qiehuan set, the same images the cash list binds to Name 3 and
            // the cross-dish list to Name 1.
            var viewMdlBtn = funcItems.Find(l => l.Name == 0);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = viewMdlBtn,
                BackgroundImg = PeacockBluePOS.btn_qiehuan_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_qiehuan_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_qiehuan_disabled
            });
            // Name 13 uses the btn_xshizuomin set, bound to Name 23 in the cash list and Name 6 in
            // the cross-dish list.
            var xsHandoverBtn = funcItems.Find(l => l.Name == 13);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = xsHandoverBtn,
                BackgroundImg = PeacockBluePOS.btn_xshizuomin_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_xshizuomin_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_xshizuomin_disabled
            });
            // Name 42 maps to the same btn_huacai_green images in the cash list, as do Names 100
            // and 5. The other numbers that appear in both lists (1, 2, 3, 6, 12 and 13) map to
            // different images in each.
            var huacaiBtn = funcItems.Find(l => l.Name == 42);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = huacaiBtn,
                BackgroundImg = PeacockBluePOS.btn_huacai_green_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_huacai_green_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_huacai_green_normal
            });
            // Name 44 is bound only in this floor list; neither the cash nor the cross-dish list
            // looks it up.
            var cjBtn = funcItems.Find(l => l.Name == 44);
            this.FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = cjBtn,
                BackgroundImg = PeacockBluePOS.btn_cj_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_cj_disabled,
                DisabledBackgroundImg = PeacockBluePOS.btn_cj_normal
            });

        }

        /// <summary>
        /// Builds the cash page's function-button images from a new CashPageFuncSelfSetting. There
        /// are seventeen entries, including the appended logout item. Unlike the floor method, this
        /// one has no Parent filter and makes no FindAll copy.
        /// </summary>
        protected override void InitCashFuncItemStyle()
        {
            if (this.CashFuncItemButtonStyles == null)
            {
                this.CashFuncItemButtonStyles = new List<FuncItemButtonStyle> { };
            }
            else
            {
                this.CashFuncItemButtonStyles.Clear();
            }

            // DataSouce is used exactly as returned, so the Add on the next line appends to that
            // list on this settings object rather than to a filtered copy.
            var funcItems = (new CashPageFuncSelfSetting()).DataSouce;
            funcItems.Add(new FuncItem(true) { Name = 100 });//注销功能

            //注销
            var logoutBtn = funcItems.Find(l => l.Name == 100);
            // Name 100 is matched to the appended item only if the source holds no earlier item
            // with Name 100, since Find returns the first match.
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = logoutBtn,
                BackgroundImg = PeacockBluePOS.btn_zhuxiao_big_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_zhuxiao_big_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_zhuxiao_big_disabled
            });


            // Cash Name 20 gets the POSModuleNames.Book images, the same set floor Name 4 uses.
            // The numbers come from each page's own source, not from a shared code table.
            var bookBtn = funcItems.Find(l => l.Name == 20);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = bookBtn,
                BackgroundImg = PeacockBluePOS.btn_yuding_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_yuding_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_yuding_disabled
            });

            // Name 38 gets the POSModuleNames.MemberManagement images, which no other function
            // list uses.
            var emptyBtn = funcItems.Find(l => l.Name == 38);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = emptyBtn,
                BackgroundImg = PeacockBluePOS.btn_huiygl_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_huiygl_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_huiygl_disabled
            });
            // Name 1 gets the POSModuleNames.FindOrder images, the same set as floor Name 2.
            var rmbCard = funcItems.Find(l => l.Name == 1);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = rmbCard,
                BackgroundImg = PeacockBluePOS.btn_chadan_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_chadan_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_chadan_disabled
            });
            // Name 17 gets the POSModuleNames.Setting images.
            var reportBtn = funcItems.Find(l => l.Name == 17);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = reportBtn,
                BackgroundImg = PeacockBluePOS.btn_benjishezhi_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_benjishezhi_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_benjishezhi_disabled
            });


            // Name 6 gets the POSModuleNames.DaySettlement images, which no other function list
            // uses.
            var dailyCheck = funcItems.Find(l => l.Name == 6);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = dailyCheck,
                BackgroundImg = PeacockBluePOS.btn_rijie_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_rijie_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_rijie_disabled
            });
            // Name 2 gets the POSModuleNames.Settlement images.
            var jiaoBanBtn = funcItems.Find(l => l.Name == 2);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = jiaoBanBtn,
                BackgroundImg = PeacockBluePOS.btn_jiaoban_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_jiaoban_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_jiaoban_disabled
            });
            // Name 5 gets the POSModuleNames.More images, the same pairing as in the floor list.
            var MoreBtn = funcItems.Find(l => l.Name == 5);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = MoreBtn,
                BackgroundImg = PeacockBluePOS.btn_gengduo_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_gengduo_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_gengduo_disabled
            });
            // Name 14 gets the POSModuleNames.ChangeSnakeMode images.
            var switchFastMdlBtn = funcItems.Find(l => l.Name == 14);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = switchFastMdlBtn,
                BackgroundImg = PeacockBluePOS.btn_qiehuankuaican_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_qiehuankuaican_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_qiehuankuaican_disabled
            });

            // Name 22 gets the POSModuleNames.EditPassword images.
            var updatePwdBtn = funcItems.Find(l => l.Name == 22);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = updatePwdBtn,
                BackgroundImg = PeacockBluePOS.btn_xiugaimima_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_xiugaimima_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_xiugaimima_disabled
            });
            // Name 13 gets the POSModuleNames.SaleOut images.
            var unLockedBtn = funcItems.Find(l => l.Name == 13);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = unLockedBtn,
                BackgroundImg = PeacockBluePOS.btn_guqing_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_guqing_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_guqing_disabled
            });
            var xsHandoverBtn = funcItems.Find(l => l.Name == 23);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = xsHandoverBtn,
                BackgroundImg = PeacockBluePOS.btn_xshizuomin_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_xshizuomin_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_xshizuomin_disabled
            });
            var viewMdlBtn = funcItems.Find(l => l.Name == 3);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = viewMdlBtn,
                BackgroundImg = PeacockBluePOS.btn_qiehuan_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_qiehuan_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_qiehuan_disabled
            });
            // Name 12 gets the btn_loumian set, which the cross-dish list binds to its Name 2.
            var banquetOrderBtn = funcItems.Find(l => l.Name == 12);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = banquetOrderBtn,
                BackgroundImg = PeacockBluePOS.btn_loumian_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_loumian_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_loumian_disabled
            });
            // The btn_tingdianyujie set is used only here, for Name 19.
            var banquetBtn = funcItems.Find(l => l.Name == 19);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = banquetBtn,
                BackgroundImg = PeacockBluePOS.btn_tingdianyujie_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_tingdianyujie_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_tingdianyujie_disabled
            });
            // The btn_kaiqianxiang set is used only here, for Name 21.
            var openCash = funcItems.Find(l => l.Name == 21);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = openCash,
                BackgroundImg = PeacockBluePOS.btn_kaiqianxiang_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_kaiqianxiang_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_kaiqianxiang_disabled
            });
            // Name 42 gets the same btn_huacai_green set as in the floor list.
            var huacaiBtn = funcItems.Find(l => l.Name == 42);
            this.CashFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = huacaiBtn,
                BackgroundImg = PeacockBluePOS.btn_huacai_green_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_huacai_green_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_huacai_green_normal
            });
        }

        /// <summary>
        /// Builds the cross-dish page's function-button images from a new CrossDishFuncSelfSetting,
        /// unfiltered and with nothing appended. Logout is looked up as Name 8 in the source
        /// itself, not as the added Name 100 used by the floor and cash lists. Names 1 to 8 are
        /// each bound exactly once, giving eight entries.
        /// </summary>
        protected override void InitCrossDishFuncItemStyle()
        {
            if (this.CrossDishFuncItemButtonStyles == null)
            {
                this.CrossDishFuncItemButtonStyles = new List<FuncItemButtonStyle> { };
            }
            else
            {
                this.CrossDishFuncItemButtonStyles.Clear();
            }

            var funcItems = (new CrossDishFuncSelfSetting()).DataSouce;
            //本机设置
            var sysSetting = funcItems.Find(l => l.Name == 5);
            this.CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = sysSetting,
                BackgroundImg = PeacockBluePOS.btn_benjishezhi_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_benjishezhi_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_benjishezhi_disabled
            });
            // Name 4 gets the POSModuleNames.ChangeSnakeMode images.
            var switchViewMdlBtn = funcItems.Find(l => l.Name == 4);
            this.CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = switchViewMdlBtn,
                BackgroundImg = PeacockBluePOS.btn_qiehuankuaican_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_qiehuankuaican_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_qiehuankuaican_disabled
            });
            // Name 3 gets the POSModuleNames.SaleOut images.
            var unLockedBtn = funcItems.Find(l => l.Name == 3);
            this.CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = unLockedBtn,
                BackgroundImg = PeacockBluePOS.btn_guqing_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_guqing_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_guqing_disabled
            });
            var xsBtn = funcItems.Find(l => l.Name == 6);
            this.CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = xsBtn,
                BackgroundImg = PeacockBluePOS.btn_xshizuomin_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_xshizuomin_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_xshizuomin_disabled
            });
            //切换 返回上一级
            var switchBtn = funcItems.Find(l => l.Name == 1);
            this.CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = switchBtn,
                BackgroundImg = PeacockBluePOS.btn_qiehuan_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_qiehuan_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_qiehuan_disabled
            });
            //楼面或离开
            var floorBtn = funcItems.Find(l => l.Name == 2);
            this.CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = floorBtn,
                BackgroundImg = PeacockBluePOS.btn_loumian_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_loumian_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_loumian_disabled
            });
            //注销
            var logoutBtn = funcItems.Find(l => l.Name == 8);
            this.CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = logoutBtn,
                BackgroundImg = PeacockBluePOS.btn_zhuxiao_big_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_zhuxiao_big_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_zhuxiao_big_disabled
            });
            //划菜记录
            var huacaiBtn = funcItems.Find(l => l.Name == 7);
            // Name 7 uses one image, btn_huacaijilu_normal, for both the normal and selected
            // states; only the disabled state has its own image.
            this.CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle
            {
                FucItemName = huacaiBtn,
                BackgroundImg = PeacockBluePOS.btn_huacaijilu_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_huacaijilu_normal,
                DisabledBackgroundImg = PeacockBluePOS.btn_huacaijilu_disabled
            });
        }

        /// <summary>
        /// Back-office module buttons, keyed by BMModuleNames and drawn from the PeacockBlueBM
        /// resources. Unlike the POS module list, these entries also carry a hover image. SMS,
        /// OnlinePrint and POSFuncSetting set no DisabledBackgroundImg, so those three leave it
        /// unset.
        /// </summary>
        protected override void InitBMModuleStyle()
        {
            if (this.BMModuleButtonStyles == null)
            {
                this.BMModuleButtonStyles = new List<BMModuleButtonStyle> { };
            }
            else
            {
                this.BMModuleButtonStyles.Clear();
            }

            // Hover images here do not always share a stem with the normal and pressed images of
            // the same entry. Each resource name is written out in full rather than built from a
            // common prefix.
            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.BasicData,
                BackgroundImg = PeacockBlueBM.btn_jichuziliao_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_jichuziliao_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_jichuziliao__hover,
                DisabledBackgroundImg = PeacockBlueBM.btn_jichuziliao_disabled
            });

            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.BusinessReport,
                BackgroundImg = PeacockBlueBM.btn_yingyebaobiao_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_yingyebaobiao_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_yingyebaobiao_hover,
                DisabledBackgroundImg = PeacockBlueBM.btn_yingyebaobiao_disabled
            });

            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.Financial,
                BackgroundImg = PeacockBlueBM.btn_caiwuguanli_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_caiwuguanli_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_caiwuguanli_hover,
                DisabledBackgroundImg = PeacockBlueBM.btn_caiwuguanli_disabled
            });

            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.Marketing,
                BackgroundImg = PeacockBlueBM.btn_yingxiaoguanli_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_yingxiaoguanli_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_yingxiaoguanli_hover,
                DisabledBackgroundImg = PeacockBlueBM.btn_yingxiaoguanli_disabled
            });


            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.Print,
                BackgroundImg = PeacockBlueBM.btn_dayinuanli_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_dayinuanli_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_dayinguanli_hover,
                DisabledBackgroundImg = PeacockBlueBM.btn_dayinuanli_disabled
            });

            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.SMS,
                BackgroundImg = PeacockBlueBM.btn_duanxin_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_duanxin_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_duanxin_hover
            });

            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.SystemSetting,
                BackgroundImg = PeacockBlueBM.btn_xitongshezhi_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_xitongshezhi_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_xitongguanli_hover,
                DisabledBackgroundImg = PeacockBlueBM.btn_xitongshezhi_disabled
            });

            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.OnlinePrint,
                BackgroundImg = PeacockBlueBM.btn_xianshanday_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_xianshanday_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_xianshanday_hover
            });

            this.BMModuleButtonStyles.Add(new BMModuleButtonStyle
            {
                ModuleName = BMModuleNames.POSFuncSetting,
                BackgroundImg = PeacockBlueBM.btn_gongnengjdy_normal,
                SelectedBackgroundImg = PeacockBlueBM.btn_gongnengjdy_pressed,
                HoverBackgroundImg = PeacockBlueBM.btn_gongnengjdy_hover
            });
        }

        /// <summary>
        /// Styles for the table-state filter buttons, one per TableStateType used here, seven in
        /// all. Every entry has back 42, 68, 85 and selected back 31, 187, 166. They differ in the
        /// number-border colour, which stays the same when selected for every entry except All.
        /// </summary>
        protected override void InitTableStateButtonStyle()
        {
            if (this.TableStateButtonStyles == null)
            {
                this.TableStateButtonStyles = new List<TableStateButtonStyle> { };
            }
            else
            {
                this.TableStateButtonStyles.Clear();
            }

            // All is the only entry that sets ForeColor and NumColor. Its number border equals the
            // unselected back (42, 68, 85), so the border blends in until selection turns it to
            // 31, 187, 166.
            this.TableStateButtonStyles.Add(new TableStateButtonStyle
            {
                TableStateType = TableStateType.All,
                ForeColor = ColorTranslator.FromHtml("#dddddd"),
                NumColor = Color.White,
                SelectedBackColor = Color.FromArgb(31, 187, 166),
                SelectedNumBorderColor = Color.FromArgb(31, 187, 166),
                BackColor = Color.FromArgb(42, 68, 85),
                NumBorderColor = Color.FromArgb(42, 68, 85)
            });
            // Empty's number border, 58, 143, 136, is the BackColor given to the Bill, Wait and
            // Reservation dining-table states in InitDiningTableStyle.
            this.TableStateButtonStyles.Add(new TableStateButtonStyle
            {
                TableStateType = TableStateType.Empty,
                SelectedBackColor = Color.FromArgb(31, 187, 166),
                SelectedNumBorderColor = Color.FromArgb(58, 143, 136),
                BackColor = Color.FromArgb(42, 68, 85),
                NumBorderColor = Color.FromArgb(58, 143, 136)
            });
            // Preorder's 167, 133, 88 is #a78558, the same value as the BackCash dining-table
            // colour.
            this.TableStateButtonStyles.Add(new TableStateButtonStyle
            {
                TableStateType = TableStateType.Preorder,
                SelectedBackColor = Color.FromArgb(31, 187, 166),
                SelectedNumBorderColor = Color.FromArgb(167, 133, 88),
                BackColor = Color.FromArgb(42, 68, 85),
                NumBorderColor = Color.FromArgb(167, 133, 88)
            });
            // CheckedOut's 69, 129, 165 equals the CheckedOut dining-table colour.
            this.TableStateButtonStyles.Add(new TableStateButtonStyle
            {
                TableStateType = TableStateType.CheckedOut,
                SelectedBackColor = Color.FromArgb(31, 187, 166),
                SelectedNumBorderColor = Color.FromArgb(69, 129, 165),
                BackColor = Color.FromArgb(42, 68, 85),
                NumBorderColor = Color.FromArgb(69, 129, 165)
            });
            // Bill's border 146, 142, 78 equals the JxTotalPriced dining-table colour, while the
            // Bill dining-table state uses 58, 143, 136.
            this.TableStateButtonStyles.Add(new TableStateButtonStyle
            {
                TableStateType = TableStateType.Bill,
                SelectedBackColor = Color.FromArgb(31, 187, 166),
                SelectedNumBorderColor = Color.FromArgb(146, 142, 78),
                BackColor = Color.FromArgb(42, 68, 85),
                NumBorderColor = Color.FromArgb(146, 142, 78)
            });
            // Taken's 111, 114, 121 equals the Taken dining-table colour.
            this.TableStateButtonStyles.Add(new TableStateButtonStyle
            {
                TableStateType = TableStateType.Taken,
                SelectedBackColor = Color.FromArgb(31, 187, 166),
                SelectedNumBorderColor = Color.FromArgb(111, 114, 121),
                BackColor = Color.FromArgb(42, 68, 85),
                NumBorderColor = Color.FromArgb(111, 114, 121)
            });
            this.TableStateButtonStyles.Add(new TableStateButtonStyle
            {
                TableStateType = TableStateType.NoPreOrder,
                SelectedBackColor = Color.FromArgb(31, 187, 166),
                SelectedNumBorderColor = Color.FromArgb(148, 168, 152),
                BackColor = Color.FromArgb(42, 68, 85),
                NumBorderColor = Color.FromArgb(148, 168, 152)
            });
        }

        /// <summary>
        /// Paging-container styles for nine RegionType values, each with a SelectedControlStyle for
        /// its items. SpiltItemImage is set only for RightChildBody, OrderDishFunc and Bottom.
        /// DialogBody and SpecialHighlight draw a selection border in #EEA200.
        /// </summary>
        protected override void InitPagingContainerStyle()
        {
            if (this.PagingContainerStyles == null)
            {
                this.PagingContainerStyles = new List<PagingContainerStyle> { };
            }
            else
            {
                this.PagingContainerStyles.Clear();
            }

            //右侧的子页
            this.PagingContainerStyles.Add(new PagingContainerStyle
            {
                RegionType = RegionType.RightChildBody,
                BackColor = Color.FromArgb(59, 70, 75),
                SpiltItemImage = PeacockBluePOS.fengexian,
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(59, 70, 75),
                    ForeColor = Color.FromArgb(217, 218, 218),
                    SelectedBackColor = Color.FromArgb(31, 188, 166),
                    SelectedForeColor = Color.FromArgb(217, 218, 218),
                    Font = ControlStyle.CreateDefaultFont(9.5f)
                }
            });

            // 一级Tab
            this.PagingContainerStyles.Add(new PagingContainerStyle //外卖 快餐接待主页面 –>一级Tab
            {
                RegionType = RegionType.FirstTool,
                BackColor = Color.FromArgb(0, 127, 116),
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(0, 127, 116),
                    ForeColor = Color.FromArgb(220, 220, 220),
                    SelectedBackColor = Color.FromArgb(31, 187, 166),
                    SelectedForeColor = Color.FromArgb(217, 220, 220),
                    Font = ControlStyle.CreateDefaultFont(13.0f)
                }
            });

            // The tab levels step down in font size: 13 for FirstTool, 10.5 here and 9.5 for
            // ThirdTool. At each level the container back equals the unselected item back, so only
            // the selected tab stands out against the strip.
            this.PagingContainerStyles.Add(new PagingContainerStyle //外卖 快餐接待主页面 –>二级Tab
            {
                RegionType = RegionType.SecondTool,
                BackColor = Color.FromArgb(42, 68, 85),
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(42, 68, 85),
                    ForeColor = Color.FromArgb(31, 187, 165),
                    SelectedBackColor = Color.FromArgb(24, 156, 145),
                    SelectedForeColor = Color.FromArgb(254, 254, 252),
                    Font = ControlStyle.CreateDefaultFont(10.5f)
                }
            });
            // ThirdTool uses the same base back as the Body pop panel (60, 69, 76). Its selected
            // back, 24, 156, 145, is the grid selection accent #189c91, not the 31, 188, 166 used
            // by RightChildBody.
            this.PagingContainerStyles.Add(new PagingContainerStyle //外卖 快餐接待主页面 –>三级Tab
            {
                RegionType = RegionType.ThirdTool,
                BackColor = Color.FromArgb(60, 69, 76),
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(60, 69, 76),
                    ForeColor = Color.FromArgb(32, 183, 163),
                    SelectedBackColor = Color.FromArgb(24, 156, 145),
                    SelectedForeColor = Color.FromArgb(244, 249, 250),
                    Font = ControlStyle.CreateDefaultFont(9.5f)
                }
            });
            //购物界面
            this.PagingContainerStyles.Add(new PagingContainerStyle //分类
            {
                RegionType = RegionType.Body,
                BackColor = Color.FromArgb(71, 71, 71),
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(166, 133, 88),
                    ForeColor = Color.FromArgb(215, 210, 206),
                    SelectedBackColor = Color.FromArgb(24, 156, 145),
                    SelectedForeColor = Color.FromArgb(244, 249, 250),
                    Font = ControlStyle.CreateDefaultFont(10.5f)
                }
            });
            // DialogBody and OrderDishFunc are the only paging entries that set BorderColor.
            // DialogBody items use the theme colour 0, 127, 116, darken to 1, 103, 94 when
            // selected and also get the #EEA200 selection border.
            this.PagingContainerStyles.Add(new PagingContainerStyle //分类
            {
                RegionType = RegionType.DialogBody,
                BackColor = TryConvertUtil.ToColor("#b5b5b5"),
                BorderColor = TryConvertUtil.ToColor("#959697"),
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(0, 127, 116),
                    ForeColor = Color.FromArgb(240, 240, 240),
                    SelectedBackColor = Color.FromArgb(1, 103, 94),
                    SelectedForeColor = Color.FromArgb(244, 249, 250),
                    DrawBorderWhenSeleced = true,
                    BorderColorWhenSeleced = TryConvertUtil.ToColor("#EEA200"),
                    Font = ControlStyle.CreateDefaultFont(10.5f)
                }
            });
            // OrderDishFunc uses the same back 59, 70, 75 for container, border and items, so the
            // divider image is what separates items visually.
            this.PagingContainerStyles.Add(new PagingContainerStyle //菜品功能
            {
                RegionType = RegionType.OrderDishFunc,
                BackColor = Color.FromArgb(59, 70, 75),
                BorderColor = Color.FromArgb(59, 70, 75),
                SpiltItemImage = PeacockBluePOS.fengexian,
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(59, 70, 75),
                    ForeColor = Color.FromArgb(0xFF, 0xFF, 0xFF),
                    SelectedBackColor = Color.FromArgb(31, 188, 166),
                    SelectedForeColor = Color.FromArgb(217, 218, 218),
                    Font = ControlStyle.CreateDefaultFont(10.5f)
                }
            });
            // Bottom's back 42, 68, 85 is the same as the Bottom region colour in InitRegionStyle.
            this.PagingContainerStyles.Add(new PagingContainerStyle
            {
                RegionType = RegionType.Bottom,
                BackColor = Color.FromArgb(42, 68, 85),
                SpiltItemImage = PeacockBluePOS.fengexian,
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(42, 68, 85),
                    ForeColor = Color.FromArgb(217, 218, 218),
                    SelectedBackColor = Color.FromArgb(31, 188, 166),
                    SelectedForeColor = Color.FromArgb(217, 218, 218),
                    Font = ControlStyle.CreateDefaultFont(10.5f)
                }
            });
            // SpecialHighlight items keep the same back selected or not (167, 133, 88) and nearly
            // the same text, so selection shows through the #EEA200 border.
            this.PagingContainerStyles.Add(new PagingContainerStyle
            {
                RegionType = RegionType.SpecialHighlight,
                BackColor = Color.FromArgb(181, 181, 181),
                ItemStyle = new SelectedControlStyle
                {
                    BackColor = Color.FromArgb(167, 133, 88),
                    ForeColor = Color.FromArgb(221, 221, 221),
                    SelectedBackColor = Color.FromArgb(167, 133, 88),
                    SelectedForeColor = Color.FromArgb(0xDD, 0xDD, 0xDD),
                    DrawBorderWhenSeleced = true,
                    BorderColorWhenSeleced = TryConvertUtil.ToColor("#EEA200"),
                    Font = ControlStyle.CreateDefaultFont(10.5f)
                }
            });
        }
        /// <summary>
        /// One entry per DiningTableStatusType used here, eight in all, each with white table-name
        /// text. Only Wait sets ForeColor, SelectedForeColor and FontColor; the others set only the
        /// name colour and back colour.
        /// </summary>
        protected override void InitDiningTableStyle()
        {
            if (this.DiningTableStyles == null)
            {
                this.DiningTableStyles = new List<DiningTableStyle> { };
            }
            else
            {
                this.DiningTableStyles.Clear();
            }


            this.DiningTableStyles.Add(new DiningTableStyle { Status = DiningTableStatusType.Bill, TableNameOrCodeColor = Color.White, BackColor = Color.FromArgb(58, 143, 136) });
            // Wait shares the back colour 58, 143, 136 with Bill and Reservation, so these three
            // states differ only in the extra text colours set on this line.
            this.DiningTableStyles.Add(new DiningTableStyle { Status = DiningTableStatusType.Wait, TableNameOrCodeColor = Color.White, BackColor = Color.FromArgb(58, 143, 136), ForeColor = Color.FromArgb(50, 50, 50), SelectedForeColor = Color.FromArgb(167, 167, 167), FontColor = Color.FromArgb(255, 255, 255) });
            this.DiningTableStyles.Add(new DiningTableStyle { Status = DiningTableStatusType.Reservation, TableNameOrCodeColor = Color.White, BackColor = Color.FromArgb(58, 143, 136) });
            this.DiningTableStyles.Add(new DiningTableStyle { Status = DiningTableStatusType.BackCash, TableNameOrCodeColor = Color.White, BackColor = Color.FromArgb(167, 133, 88) });
            this.DiningTableStyles.Add(new DiningTableStyle { Status = DiningTableStatusType.JxTotalPriced, TableNameOrCodeColor = Color.White, BackColor = Color.FromArgb(146, 142, 78) });
            this.DiningTableStyles.Add(new DiningTableStyle { Status = DiningTableStatusType.Taken, TableNameOrCodeColor = Color.White, BackColor = Color.FromArgb(111, 114, 121) });
            this.DiningTableStyles.Add(new DiningTableStyle { Status = DiningTableStatusType.CheckedOut, TableNameOrCodeColor = Color.White, BackColor = Color.FromArgb(69, 129, 165) });
            this.DiningTableStyles.Add(new DiningTableStyle { Status = DiningTableStatusType.Stop, TableNameOrCodeColor = Color.White, BackColor = Color.FromArgb(151, 171, 155) });


            // Runs after all the Add calls so the selection border reaches all eight entries. An
            // entry added after this loop would not get BorderColorWhenSeleced or
            // DrawBorderWhenSeleced.
            this.DiningTableStyles.ForEach(o =>
            {
                o.BorderColorWhenSeleced = TryConvertUtil.ToColor("#f2a217");
                o.DrawBorderWhenSeleced = true;
            });
        }
        /// <summary>
        /// Tab-control styles keyed by TabStyle.TabControlType, five entries. BookTab and SexTab
        /// set no Font. LeftTab is the only one with a SelectedFlagColor, #009c8b, which equals its
        /// selected fore colour (0x00, 0x9C, 0x8B).
        /// </summary>
        protected override void InitTabStyles()
        {
            if (this.TabStyles == null)
            {
                this.TabStyles = new List<TabStyle> { };
            }
            else
            {
                this.TabStyles.Clear();
            }

            this.TabStyles.Add(new TabStyle
            {
                TabType = TabStyle.TabControlType.LeftTab,
                Font = ControlStyle.CreateDefaultFont(11f, FontStyle.Bold),
                BackColor = Color.FromArgb(0x98, 0x94, 0x8F),
                ForeColor = TryConvertUtil.ToColor("#606464"),
                BorderColor = TryConvertUtil.ToColor("#83807b"),
                ItemStyle = new SelectedControlStyle
                {
                    SelectedForeColor = Color.FromArgb(0x00, 0x9C, 0x8B),
                    SelectedBackColor = Color.FromArgb(0xC3, 0xC0, 0xB9),
                    SelectedFlagColor = TryConvertUtil.ToColor("#009c8b")
                }
            });
            // RptButtonTab shows selection by fill, the 0x009C8B accent with white text. LeftTab
            // instead shows it through the text colour and a lighter back, 0xC3C0B9.
            this.TabStyles.Add(new TabStyle
            {
                TabType = TabStyle.TabControlType.RptButtonTab,
                Font = ControlStyle.CreateDefaultFont(11f),
                BackColor = Color.FromArgb(0x98, 0x94, 0x8F),
                ForeColor = Color.FromArgb(255, 255, 255),
                BorderColor = TryConvertUtil.ToColor("#83807b"),
                ItemStyle = new SelectedControlStyle
                {
                    SelectedForeColor = Color.FromArgb(255, 255, 255),
                    SelectedBackColor = Color.FromArgb(0x00, 0x9C, 0x8B)
                }
            });
            // SaleOutTab uses a single colour, 0xB28152, for both the border and the selected
            // back, on a darker base of 0x3A4649.
            this.TabStyles.Add(new TabStyle
            {
                TabType = TabStyle.TabControlType.SaleOutTab,
                BackColor = Color.FromArgb(0x3a, 0x46, 0x49),
                ForeColor = Color.FromArgb(255, 255, 255),
                BorderColor = Color.FromArgb(0xb2, 0x81, 0x52),
                Font = ControlStyle.CreateDefaultFont(11f),
                ItemStyle = new SelectedControlStyle
                {
                    SelectedForeColor = Color.FromArgb(255, 255, 255),
                    SelectedBackColor = Color.FromArgb(0xb2, 0x81, 0x52)
                }
            });
            this.TabStyles.Add(new TabStyle
            {
                TabType = TabStyle.TabControlType.BookTab,
                BackColor = Color.FromArgb(0x98, 0x94, 0x8F),
                ForeColor = TryConvertUtil.ToColor("#606464"),
                BorderColor = TryConvertUtil.ToColor("#83807b"),
                ItemStyle = new SelectedControlStyle
                {
                    SelectedForeColor = TryConvertUtil.ToColor("#009c8b"),
                    SelectedBackColor = Color.FromArgb(0xC3, 0xC0, 0xB9),
                }
            });
            this.TabStyles.Add(new TabStyle
            {
                TabType = TabStyle.TabControlType.SexTab,
                BackColor = Color.FromArgb(0x98, 0x94, 0x8F),
                ForeColor = TryConvertUtil.ToColor("#606464"),
                BorderColor = TryConvertUtil.ToColor("#83807b"),
                ItemStyle = new SelectedControlStyle
                {
                    SelectedForeColor = TryConvertUtil.ToColor("#009c8b"),
                    SelectedBackColor = Color.FromArgb(0xC3, 0xC0, 0xB9)
                }
            });
        }
        /// <summary>
        /// Back colours for plain regions, one ControlStyle per RegionType, fourteen entries. Only
        /// Status and SettlementPreview also set ForeColor. Module (0, 127, 116) and Title
        /// (#007f74) are the same colour written in two ways.
        /// </summary>
        protected override void InitRegionStyle()
        {
            if (this.RegionStyles == null)
            {
                this.RegionStyles = new List<ControlStyle> { };
            }
            else
            {
                this.RegionStyles.Clear();
            }

            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.Body, BackColor = Color.FromArgb(50, 51, 48) });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.Bottom, BackColor = Color.FromArgb(42, 68, 85) });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.Module, BackColor = Color.FromArgb(0, 127, 116) });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.RightChildBody, BackColor = Color.FromArgb(59, 70, 75) });
            // The three tool regions get Color.Green here. InitPagingContainerStyle gives the same
            // RegionType values other back colours, but in its own separate list; neither list
            // reads the other.
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.FirstTool, BackColor = Color.Green });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.SecondTool, BackColor = Color.Green });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.ThirdTool, BackColor = Color.Green });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.Status, BackColor = Color.FromArgb(25, 43, 40), ForeColor = TryConvertUtil.ToColor("#515452") });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.Title, BackColor = TryConvertUtil.ToColor("#007f74") });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.DialogBody, BackColor = Color.FromArgb(166, 167, 169) });
            // RptBackground's #c3c0b9 is the same value as the selected back, 0xC3C0B9, of the
            // LeftTab, BookTab and SexTab styles.
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.RptBackground, BackColor = TryConvertUtil.ToColor("#c3c0b9") });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.SettlementPreview, BackColor = TryConvertUtil.ToColor("#474747"), ForeColor = Color.White });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.OrderDishFunc, BackColor = TryConvertUtil.ToColor("#3c454c") });
            this.RegionStyles.Add(new ControlStyle { RegionType = RegionType.DialogGroupbox, BackColor = TryConvertUtil.ToColor("#b5b5b5") });
        }

        /// <summary>
        /// Unlike the list-based methods, this assigns a new BMLeftMenuStyle on each call,
        /// replacing the previous object instead of clearing it. Parent items draw a bottom border
        /// line in #d5d5d5. Sub-items do not, and they use a slightly darker back, #F0F0F0 against
        /// #F5F5F5. Both levels share the expand and shrink images, the selected colours and the
        /// hover text #37bbb8.
        /// </summary>
        protected override void InitBMLeftMenuStyle()
        {
            this.BMLeftMenuStyle = new BMLeftMenuStyle
            {
                BackColor = TryConvertUtil.ToColor("#F5F5F5"),
                Font = ControlStyle.CreateDefaultFont(11f),
                ParentItemStyle = new BMLeftMenuItemStyle
                {
                    BackColor = TryConvertUtil.ToColor("#F5F5F5"),
                    ForeColor = TryConvertUtil.ToColor("#515151"),
                    SelectedBackColor = TryConvertUtil.ToColor("#38BAB8"),
                    SelectedForeColor = Color.White,
                    ExpandImg = PeacockBlueBM.btn_xiala_pressed,
                    ShrinkImg = PeacockBlueBM.btn_xiala_normal,
                    ShowBottomBorderLine = true,
                    BorderColor = TryConvertUtil.ToColor("#d5d5d5"),
                    HoverBackColor = TryConvertUtil.ToColor("#F5F5F5"),
                    HoverForeColor = TryConvertUtil.ToColor("#37bbb8")
                },
                SubItemStyle = new BMLeftMenuItemStyle
                {
                    BackColor = TryConvertUtil.ToColor("#F0F0F0"),
                    ForeColor = TryConvertUtil.ToColor("#515151"),
                    SelectedBackColor = TryConvertUtil.ToColor("#38BAB8"),
                    SelectedForeColor = Color.White,
                    ExpandImg = PeacockBlueBM.btn_xiala_pressed,
                    ShrinkImg = PeacockBlueBM.btn_xiala_normal,
                    ShowBottomBorderLine = false,
                    HoverBackColor = TryConvertUtil.ToColor("#F0F0F0"),
                    HoverForeColor = TryConvertUtil.ToColor("#37bbb8")

                }
            };
        }

        protected override void InitImgResources()
        {
            // The image set comes from the ImgResource.SkinType value passed in; a new ImgResource
            // replaces any earlier one on each call.
            this.ImgResources = new ImgResource(ImgResource.SkinType.PeacockBlue);
        }

        /// <summary>
        /// Display title of the skin, returned as a fixed literal string.
        /// </summary>
        public override string SkinTitle
        {
            get { return "孔雀绿"; }
        }

        /// <summary>
        /// Returns the class's own name as a literal rather than through nameof, so renaming the
        /// class leaves this string unchanged.
        /// </summary>
        public override string SkinName
        {
            get { return "PeacockBlueApplicationStyle"; }
        }
    }
}
