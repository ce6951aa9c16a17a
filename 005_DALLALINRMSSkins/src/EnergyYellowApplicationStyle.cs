/*
 * Defines one skin as a subclass of ApplicationStyle: every override fills one style collection
 * with fixed colours, fonts and images, keyed by a region, state, tab, module or function enum.
 * Each list-filling Init method has the same shape: it creates the list if it is null, otherwise
 * clears it, then adds its entries, so calling it again rebuilds the list instead of appending to
 * it. The floor, cash and cross-dish function-button methods first build a FuncItem list from a
 * settings object, then attach the item found for each enum value, so those entries hold FuncItem
 * references rather than bare numbers. Images come from the EnergyYellowPOS and EnergyYellowBM
 * resource classes, with a few taken from PeacockBluePOS. No Init method reads a property that
 * another one fills, so the order in which they run does not change the result.
 */
using DALLALIN.RMS.Infrastructure;
using DALLALIN.RMS.Infrastructure.Definitions;
using DALLALIN.RMS.Skins.ControlStyles;
using DALLALIN.RMS.DTO;
using DALLALIN.RMS.Skins.Imgs.energy_yellow;
using DALLALIN.RMS.Skins.Imgs.peacock_blue;
using System.Collections.Generic;
using System.Drawing;

namespace DALLALIN.RMS.Skins
{
    /// <summary>
    /// 活力黄皮肤模板
    /// </summary>
    public class EnergyYellowApplicationStyle: ApplicationStyle
    {
        /// <summary>
        /// The base constructor runs first, so the two assignments below replace whatever
        /// ApplicationStyle set for MainThemeColor and POSDefaultLabelColor. Color.FromArgb with
        /// three arguments gives a fully opaque colour (alpha 255), as does every three-argument
        /// FromArgb call in this class.
        /// </summary>
        public EnergyYellowApplicationStyle()
            :base()
        {
            // The theme colour 218,142,32 also appears as a separate literal for the Module region
            // background and for the Bottom button's BackColor and BorderColor. Nothing links
            // them, so changing the theme colour means editing each of those places by hand.
            this.MainThemeColor = Color.FromArgb(218, 142, 32);
            // 204,204,204 is the same grey used as ForeColor by the Body entries of the
            // collection, date-picker, combo-button and keyboard styles, and as
            // DefaultMessageColor by all three text-box styles.
            this.POSDefaultLabelColor = Color.FromArgb(204, 204, 204);
        }

        /// <summary>
        /// Adds exactly two entries, told apart only by RegionType: a dark Body palette and a light
        /// grey DialogBody palette. The dialog entry is the only one here that sets
        /// DisabledBackColor (139,139,139). Its item text stays 200,200,200, the same value the
        /// Body items use, even though its item background is the lighter 181,181,181.
        /// </summary>
        protected override void InitDefaultCollectionControlStyles()
        {
            // Create-or-clear keeps one list instance across repeated calls. The first call
            // creates the list. A later call empties it before the two Adds, so the count stays at
            // 2 instead of becoming 4, 6 and so on.
            if (DefaultCollectionControlStyles == null)
            {
                DefaultCollectionControlStyles = new List<DefaultCollectionControlStyle>();
            }
            else
            {
                DefaultCollectionControlStyles.Clear();
            }

            // Body entry: background 59,60,57 with a border one step lighter at 60,61,58. Its
            // ItemStyle keeps the text at 200,200,200 in both the normal and the selected state
            // and switches only the background, from 71,71,71 to teal 24,156,145. Selection is
            // therefore visible only as a change of fill.
            DefaultCollectionControlStyles.Add(
                new DefaultCollectionControlStyle()
                {
                    RegionType = BodyOrDialogRegionType.Body,
                    BorderColor = Color.FromArgb(60, 61, 58),
                    BackColor = Color.FromArgb(59, 60, 57),
                    ForeColor = Color.FromArgb(204, 204, 204),
                    Font = ControlStyle.DefaultFont,
                    ItemStyle = new SelectedControlStyle()
                    {
                        BackColor = Color.FromArgb(71, 71, 71),
                        ForeColor = Color.FromArgb(200, 200, 200),
                        SelectedForeColor = Color.FromArgb(200, 200, 200),
                        SelectedBackColor = Color.FromArgb(24, 156, 145)
                    }
                });

            //弹劫 
            DefaultCollectionControlStyles.Add(
               new DefaultCollectionControlStyle()
               {
                   RegionType = BodyOrDialogRegionType.DialogBody,
                   BorderColor = Color.FromArgb(133, 133, 133),
                   BackColor = Color.FromArgb(209, 209, 209),
                   ForeColor = Color.FromArgb(6, 6, 6),
                   DisabledBackColor = Color.FromArgb(139, 139, 139),
                   Font = ControlStyle.DefaultFont,
                   ItemStyle = new SelectedControlStyle()
                   {
                       BackColor = Color.FromArgb(181, 181, 181),
                       ForeColor = Color.FromArgb(200, 200, 200),
                       SelectedForeColor = Color.FromArgb(200, 200, 200),
                       SelectedBackColor = Color.FromArgb(24, 156, 145)
                   }
               });
        }

        /// <summary>
        /// Adds a single entry for DishDataResionType.Dish. Its BackColor 38,171,165,
        /// ClickBackColor 147,113,68 and BelongPanelBackColor 255,248,235 repeat the cook-item
        /// background, click and panel colours set in InitDishCookStyles. The dish and cook panels
        /// stay matched only if both methods are edited together.
        /// </summary>
        protected override void InitDishDataStyles()
        {
            // Same create-or-clear step: a repeated call still ends with one dish entry.
            if (DishDataStyles == null)
            {
                DishDataStyles = new List<DishDataStyle>();
            }
            else
            {
                DishDataStyles.Clear();
            }

            DishDataStyles.Add(
               new DishDataStyle()
               {
                   RegionType = DishDataResionType.Dish,
                   BackColor = Color.FromArgb(38, 171, 165),
                   BelongPanelBackColor = Color.FromArgb(255, 248, 235),
                   ClickBackColor = Color.FromArgb(147, 113, 68),
                   ForeColor = Color.White
               });
        }

        /// <summary>
        /// DishCookStyles gets one entry with no region key, so this single object is the whole
        /// cook-option palette for the skin.
        /// </summary>
        protected override void InitDishCookStyles()
        {
            if (DishCookStyles == null)
            {
                DishCookStyles = new List<DishCookStyle>();
            }
            else
            {
                DishCookStyles.Clear();
            }

            // Cook-type tabs invert on click: the normal text colour 104,108,119 becomes the click
            // background, and the click text turns white. Cook items use two border colours,
            // 238,162,0 and 167,133,88. CookItemSelectedBackgroundColor equals
            // CookItemBackgroundColor (38,171,165), so selected and unselected items share one
            // fill. Both disabled text colours are white.
            DishCookStyles.Add(new DishCookStyle()
            {
                BelongBorderColor = Color.Black,
                CookTypeBackColor = Color.FromArgb(211, 210, 208),
                CookTypeClickBackColor = Color.FromArgb(104, 108, 119),
                CookTypeForeColor = Color.FromArgb(104, 108, 119),
                CookTypeClickForeColor = Color.White,
                CookItemPanelBackColor = Color.FromArgb(255, 248, 235),
                CookItemBorderColor = Color.FromArgb(238, 162, 0),
                CookItemBorderColor2 = Color.FromArgb(167, 133, 88),
                CookItemBackgroundColor = Color.FromArgb(38, 171, 165),
                CookItemClickBackgroundColor = Color.FromArgb(147, 113, 68),
                CookItemSelectedBackgroundColor = Color.FromArgb(38, 171, 165),
                CookItemDisabledForeColor = Color.White,
                CookItemSelDisabledForeColor = Color.White
            });
        }

        /// <summary>
        /// One entry with no RegionType, so it applies as the sole package-done palette.
        /// </summary>
        protected override void InitPackageDoneDishStyles()
        {
            if (PackageDoneDishStyles == null)
            {
                PackageDoneDishStyles = new List<PackageDoneDishStyle>();
            }
            else
            {
                PackageDoneDishStyles.Clear();
            }

            // Selected and clicked items share teal 24,156,145; unselected items use brown
            // 167,133,88. The focus border 255,246,0 is the only yellow of that value anywhere in
            // this class. The trailing comma after the last initializer is legal C#.
            PackageDoneDishStyles.Add(new PackageDoneDishStyle()
            {
                ForeColor = Color.White,
                ItemDefaultBackgroundColor = Color.FromArgb(167, 133, 88),
                ItemSelectedBackgroundColor = Color.FromArgb(24, 156, 145),
                ItemClickBackgroundColor = Color.FromArgb(24, 156, 145),
                ItemFocusBorderColor = Color.FromArgb(255, 246, 0),
            });
        }

        /// <summary>
        /// Adds one entry keyed by OrderDishResionType.OrderDish; nothing else in the class styles
        /// the order-dish grid.
        /// </summary>
        protected override void InitOrderDishGridStyles()
        {
            if (OrderDishGridStyles == null)
            {
                OrderDishGridStyles = new List<OrderDishGridStyle>();
            }
            else
            {
                OrderDishGridStyles.Clear();
            }

            // The cream 248,240,215 fills BackColor, DisabledBackColor, GridTotalBackColor and
            // RowBackColor, so the grid body, the total row and ordinary rows share one surface.
            // Only selected rows (239,212,164) and done rows (231,224,208) differ. The three
            // CreateDefaultFont calls give size 12.5 for the header, 12 for the total amount and
            // 9.5 for the other total text. BackgroundImg is set to null explicitly.
            OrderDishGridStyles.Add(
                new OrderDishGridStyle()
                {
                    RegionType = OrderDishResionType.OrderDish,
                    BackColor = Color.FromArgb(248, 240, 215),
                    BorderColor = Color.FromArgb(50, 50, 50),
                    ForeColor = Color.White,
                    BackgroundImg = null,
                    Font = ControlStyle.DefaultFont,
                    DisabledForeColor = Color.Gray,
                    DisabledBackColor = Color.FromArgb(248, 240, 215),
                    GridHeadFont = ControlStyle.CreateDefaultFont(12.5F),
                    GridHeadForeColor = Color.White,
                    GridHeadBackColor = Color.FromArgb(216, 160, 58),
                    GridTotalBackColor = Color.FromArgb(248, 240, 215),
                    GridTotalAmountFont = ControlStyle.CreateDefaultFont(12F),
                    GridTotalAmountForeColor = Color.FromArgb(249, 142, 0),
                    GridTotalFont = ControlStyle.CreateDefaultFont(9.5F),
                    GridTotalForeColor = Color.FromArgb(164, 164, 164),
                    TopLineColor = Color.FromArgb(191, 191, 191),
                    RowDishTextColor = Color.FromArgb(44, 44, 44),
                    RowBackColor = Color.FromArgb(248, 240, 215),
                    RowDishPropertyFontColor = Color.FromArgb(226, 190, 146),
                    RowSelFontColor = Color.FromArgb(44, 44, 44),
                    RowSelBackColor = Color.FromArgb(239, 212, 164),
                    RowHasDoneBackColor = Color.FromArgb(231, 224, 208),
                    RowHasDoneDishTextColor = Color.FromArgb(88, 88, 88),
                    RowDoDoneDishLineColor = Color.FromArgb(93, 93, 93)
                });
        }

        /// <summary>
        /// Adds two date-picker entries, Body and DialogBody. Both take their drop-down icon from
        /// PeacockBluePOS rather than EnergyYellowPOS, so swapping the yellow images leaves this
        /// icon unchanged. The dialog entry uses border 219,200,163 and background 255,251,243, the
        /// same values as the Body text-box style, and adds a 139,139,139 disabled background.
        /// </summary>
        protected override void InitDateTimePickerStyles()
        {
            // Create-or-clear: a second call leaves two entries, not four.
            if (DateTimePickerStyles == null)
            {
                DateTimePickerStyles = new List<DateTimePickerStyle>();
            }
            else
            {
                DateTimePickerStyles.Clear();
            }

            // The Body entry repeats the border, background, foreground and font of the Body
            // collection-control entry (60,61,58 / 59,60,57 / 204,204,204 / DefaultFont). Changing
            // one without the other makes the two controls look different on the same dark area.
            DateTimePickerStyles.Add(
                new DateTimePickerStyle()
                {
                    RegionType = BodyOrDialogRegionType.Body,
                    BorderColor = Color.FromArgb(60, 61, 58),
                    BackColor = Color.FromArgb(59, 60, 57),
                    ForeColor = Color.FromArgb(204, 204, 204),
                    Font = ControlStyle.DefaultFont,
                    DropDownIcon = PeacockBluePOS.date_normal
                });

            //弹劫 
            DateTimePickerStyles.Add(
               new DateTimePickerStyle()
               {
                   RegionType = BodyOrDialogRegionType.DialogBody,
                   BorderColor = Color.FromArgb(219, 200, 163),
                   BackColor = Color.FromArgb(255, 251, 243),
                   ForeColor = Color.FromArgb(6, 6, 6),
                   DisabledBackColor = Color.FromArgb(139, 139, 139),
                   Font = ControlStyle.DefaultFont,
                   DropDownIcon = PeacockBluePOS.date_normal
               });
        }

        /// <summary>
        /// Adds one LabelStyle for each of eight LabelRegionType values: Title, Body, DialogBody,
        /// OrderDishTotal, Status, CommonHighlight, SpecialHighlight and Waitting. They all go into
        /// LabelOrCheckBoxStyles, the list this override owns.
        /// </summary>
        protected override void InitLabelStyles()
        {
            // Create-or-clear: after any number of calls the list holds the eight entries below.
            if (LabelOrCheckBoxStyles == null)
            {
                LabelOrCheckBoxStyles = new List<LabelStyle>();
            }
            else
            {
                LabelOrCheckBoxStyles.Clear();
            }

            //Title的前景色 BorderColor(255,255,255)
            LabelOrCheckBoxStyles.Add(new LabelStyle()
            {
                RegionType = LabelRegionType.Title,
                ForeColor = Color.FromArgb(255, 255, 255),
                Font = ControlStyle.CreateDefaultFont(12F, FontStyle.Bold)
            });

            //正文Label的前景色 Black
            LabelOrCheckBoxStyles.Add(new LabelStyle()
            {
                RegionType = LabelRegionType.Body,
                ForeColor = Color.Black,
                Font = ControlStyle.DefaultFont
            });

            //对话框正文Label的前景色 Black
            LabelOrCheckBoxStyles.Add(new LabelStyle()
            {
                RegionType = LabelRegionType.DialogBody,
                ForeColor = Color.Black,
                Font = ControlStyle.DefaultFont
            });

            //订菜页面总计区域Label的前景色 BorderColor(255,255,255)
            LabelOrCheckBoxStyles.Add(new LabelStyle()
            {
                RegionType = LabelRegionType.OrderDishTotal,
                ForeColor = Color.FromArgb(255, 255, 255),
                Font = ControlStyle.DefaultFont
            });

            //状态Label
            LabelOrCheckBoxStyles.Add(new LabelStyle()
            {
                RegionType = LabelRegionType.Status,
                ForeColor = Color.FromArgb(88, 88, 88),
                Font = ControlStyle.DefaultFont
            });

            // The two highlight labels differ in size and shade: CommonHighlight is size 11 in
            // 248,144,4, and SpecialHighlight is size 18 in 255,127,0.
            LabelOrCheckBoxStyles.Add(new LabelStyle()
            {
                RegionType = LabelRegionType.CommonHighlight,
                ForeColor = Color.FromArgb(248, 144, 4),
                Font = ControlStyle.CreateDefaultFont(11F)
            });

            // SpecialHighlight passes the largest size to CreateDefaultFont in this method: 18,
            // against 12 bold for Title and 11 for CommonHighlight.
            LabelOrCheckBoxStyles.Add(new LabelStyle()
            {
                RegionType = LabelRegionType.SpecialHighlight,
                ForeColor = Color.FromArgb(255, 127, 0),
                Font = ControlStyle.CreateDefaultFont(18F)
            });

            // Waitting is the only label entry that sets no Font, so its Font stays at whatever a
            // new LabelStyle starts with. Its foreground is 255,242,220.
            LabelOrCheckBoxStyles.Add(new LabelStyle()
            {
                RegionType = LabelRegionType.Waitting,
                ForeColor = Color.FromArgb(255, 242, 220)
            });
        }


        /// <summary>
        /// Adds two entries, Body and DialogBody. Both use the same normal and pressed images, so
        /// only ForeColor tells them apart: 204,204,204 on Body and black in dialogs. These entries
        /// key on RegionType, not on the BodyOrDialogRegionType used by the collection,
        /// date-picker, text-box and grid styles.
        /// </summary>
        protected override void InitComboxPopButtonStyles()
        {
            // Create-or-clear keeps the count at two across repeated calls.
            if (ComboxPopButtonStyles == null)
            {
                ComboxPopButtonStyles = new List<SelectedControlStyle>();
            }
            else
            {
                ComboxPopButtonStyles.Clear();
            }

            // The selected state swaps BackgroundImg for SelectedBackgroundImg, so pressing
            // changes the picture rather than a colour; no BackColor is set.
            ComboxPopButtonStyles.Add(new SelectedControlStyle()
            {
                RegionType = RegionType.Body,
                BackgroundImg = EnergyYellowPOS.tanchuang_xialakuang_normal,
                SelectedBackgroundImg = EnergyYellowPOS.tanchuang_xialakuang_pressed,
                ForeColor = Color.FromArgb(204, 204, 204),
                Font = ControlStyle.DefaultFont
            });

            ComboxPopButtonStyles.Add(new SelectedControlStyle()
            {
                RegionType = RegionType.DialogBody,
                BackgroundImg = EnergyYellowPOS.tanchuang_xialakuang_normal,
                SelectedBackgroundImg = EnergyYellowPOS.tanchuang_xialakuang_pressed,
                ForeColor = Color.Black,
                Font = ControlStyle.DefaultFont
            });
        }

        /// <summary>
        /// Adds three entries: Body, DialogBody and Bottom. Body and DialogBody share teal keys
        /// 1,141,142 that turn green 146,201,22 when selected. They differ only in BorderColor and
        /// in the Width of 96 that DialogBody sets. Bottom uses grey 134,134,134 keys with a
        /// dark-teal selected colour.
        /// </summary>
        protected override void InitKeyboardStyles()
        {
            // Create-or-clear: a second call ends with three keyboard entries, not six.
            if (KeyboardStyles == null)
            {
                KeyboardStyles = new List<SelectedControlStyle>();
            }
            else
            {
                KeyboardStyles.Clear();
            }


            // This BorderColor is the only colour in the class given as a hex string, converted by
            // TryConvertUtil.ToColor. Every other colour is a Color.FromArgb triple or a named
            // Color.
            KeyboardStyles.Add(new SelectedControlStyle()
            {
                RegionType = RegionType.Body,
                BorderColor = TryConvertUtil.ToColor("#E1DFE0"),
                ForeColor = Color.FromArgb(204, 204, 204),
                Font = ControlStyle.DefaultFont,
                BackColor = Color.FromArgb(1, 141, 142),
                SelectedBackColor = Color.FromArgb(146, 201, 22)
            });

            // Width = 96 is set on this entry only. The Body and Bottom entries leave Width at the
            // SelectedControlStyle default.
            KeyboardStyles.Add(new SelectedControlStyle()
            {
                RegionType = RegionType.DialogBody,
                BorderColor = Color.FromArgb(40, 40, 38),
                ForeColor = Color.FromArgb(204, 204, 204),
                Font = ControlStyle.DefaultFont,
                BackColor = Color.FromArgb(1, 141, 142),
                SelectedBackColor = Color.FromArgb(146, 201, 22),
                Width = 96
            });

            // The selected colour 0,103,94 is the same dark teal the Bottom and OrderDishKeyboard
            // buttons use for SelectedBackColor and HoverBackColor. The 0,127,116 border matches
            // the OrderDishKeyboard button's fill.
            KeyboardStyles.Add(new SelectedControlStyle()
            {
                RegionType = RegionType.Bottom,
                BorderColor = Color.FromArgb(0, 127, 116),
                ForeColor = Color.FromArgb(204, 204, 204),
                Font = ControlStyle.DefaultFont,
                BackColor = Color.FromArgb(134, 134, 134),
                SelectedBackColor = Color.FromArgb(0, 103, 94)
            });
        }

        /// <summary>
        /// Defines only a Body entry. Its items draw a 255,72,0 border when selected; the same
        /// border colour is used by the pay-type and snack-settle buttons and by the DialogBody and
        /// SpecialHighlight paging containers. Selected items switch from 205,140,38 to 25,156,133.
        /// Disabled items are gray with white text.
        /// </summary>
        protected override void InitPopPanelStyles()
        {
            // Create-or-clear: the list holds one entry after each call.
            if (PopPanelStyles == null)
            {
                PopPanelStyles = new List<PopPanelStyle>();
            }
            else
            {
                PopPanelStyles.Clear();
            }

            PopPanelStyles.Add(new PopPanelStyle()
            {
                RegionType = RegionType.Body,
                BackColor = Color.FromArgb(217, 209, 196),
                BorderColor = Color.FromArgb(42, 47, 53),
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(205, 140, 38),
                    ForeColor = Color.FromArgb(221, 221, 221),
                    SelectedBackColor = Color.FromArgb(25, 156, 133),
                    Font = ControlStyle.CreateDefaultFont(12F),
                    SelectedForeColor = Color.FromArgb(200, 201, 202),
                    DrawBorderWhenSeleced = true,
                    BorderColorWhenSeleced = Color.FromArgb(255, 72, 0),
                    DisabledBackColor = Color.Gray,
                    DisabledForeColor = Color.White
                }
            });
        }

        /// <summary>
        /// Adds three entries keyed by BodyOrDialogRegionType: Body, DialogBody and Highlight. All
        /// three share border 219,200,163, black text, DefaultFont and the 204,204,204 placeholder
        /// colour (DefaultMessageColor).
        /// </summary>
        protected override void InitTextBoxStyles()
        {
            //内容正在或包含文本框的背景色 (255,251,243);弹劫文本框 (255,250,244)
            //对话框或包含文本框的背景色 (255,251,243);

            if (TextBoxStyles == null)
            {
                TextBoxStyles = new List<TextBoxStyle>();
            }
            else
            {
                TextBoxStyles.Clear();
            }

            // Body sets no DisabledBackColor or DisabledForeColor, so those stay at the
            // TextBoxStyle defaults.
            TextBoxStyles.Add(new TextBoxStyle()
            {
                RegionType = BodyOrDialogRegionType.Body,
                BorderColor = Color.FromArgb(219, 200, 163),
                BackColor = Color.FromArgb(255, 251, 243),
                ForeColor = Color.FromArgb(0, 0, 0),
                DefaultMessageColor = Color.FromArgb(204, 204, 204),
                Font = ControlStyle.DefaultFont
            });

            // DialogBody's background is 255,250,244. When disabled, its fill is 209,209,209 and
            // its text 150,152,152.
            TextBoxStyles.Add(new TextBoxStyle()
            {
                RegionType = BodyOrDialogRegionType.DialogBody,
                BorderColor = Color.FromArgb(219, 200, 163),
                BackColor = Color.FromArgb(255, 250, 244),
                ForeColor = Color.FromArgb(0, 0, 0),
                DefaultMessageColor = Color.FromArgb(204, 204, 204),
                DisabledBackColor = Color.FromArgb(209, 209, 209),
                DisabledForeColor = Color.FromArgb(150,152,152),
                Font = ControlStyle.DefaultFont
            });

            // Highlight copies Body's enabled colours exactly and adds a darker disabled look:
            // background 139,139,139, the same disabled background as the dialog collection and
            // date-picker entries, with near-black 16,16,16 text.
            TextBoxStyles.Add(new TextBoxStyle()
            {
                RegionType = BodyOrDialogRegionType.Highlight,
                BorderColor = Color.FromArgb(219, 200, 163),
                BackColor = Color.FromArgb(255, 251, 243),
                ForeColor = Color.FromArgb(0, 0, 0),
                DefaultMessageColor = Color.FromArgb(204, 204, 204),
                Font = ControlStyle.DefaultFont,
                DisabledBackColor = Color.FromArgb(139, 139, 139),
                DisabledForeColor = Color.FromArgb(16, 16, 16)
            });
        }

        /// <summary>
        /// Adds twelve entries, and no ButtonRegionType value appears twice among them. The entries
        /// set different subsets of properties. PaymentFormFunc, OrderDishFunc, SnackSettleFunc and
        /// SnackSettlePayment set no BorderColor, and those same four set no hover colours.
        /// Anything left unset keeps the ButtonStyle default.
        /// </summary>
        protected override void InitButtonStyles()
        {
            // Create-or-clear: a repeated call still yields twelve button entries.
            if (ButtonStyles == null)
            {
                ButtonStyles = new List<ButtonStyle>();
            }
            else
            {
                ButtonStyles.Clear();
            }

            // Body: teal 0,152,148 for fill and border, with both press and hover darkening to
            // 3,133,128. Only DisabledForeColor (127,201,201) is given for the disabled state;
            // DisabledBackColor is left unset.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.Body,
                ForeColor = Color.FromArgb(240, 235, 229),
                BackColor = Color.FromArgb(0, 152, 148),
                BorderColor = Color.FromArgb(0, 152, 148),
                SelectedBackColor = Color.FromArgb(3, 133, 128),
                SelectedForeColor = Color.FromArgb(204, 204, 204),
                HoverBackColor = Color.FromArgb(3, 133, 128),
                HoverForeColor = Color.FromArgb(204, 204, 204),
                DisabledForeColor = Color.FromArgb(127, 201, 201),
                Font = ControlStyle.DefaultFont
                
            });

            // Bottom uses the theme orange 218,142,32 for fill and border and turns dark teal
            // 0,103,94 on press or hover. When disabled, the fill is 207,164,86 and the text
            // 218,205,196.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.Bottom,
                BackColor = Color.FromArgb(218, 142, 32),
                BorderColor = Color.FromArgb(218, 142, 32),
                ForeColor = Color.FromArgb(249, 251, 251),
                SelectedBackColor = Color.FromArgb(0, 103, 94),
                SelectedForeColor = Color.FromArgb(204, 204, 204),
                HoverBackColor = Color.FromArgb(0, 103, 94),
                HoverForeColor = Color.FromArgb(204, 204, 204),
                DisabledBackColor = Color.FromArgb(207, 164, 86),
                DisabledForeColor = Color.FromArgb(218, 205, 196),
                Font = ControlStyle.DefaultFont
            });

            // Page: DisabledBackColor equals BackColor (0,152,148), so the disabled fill is the
            // same as the normal one and only the 199,112,38 text changes. Its border 167,133,88
            // differs from its fill, unlike Body and Bottom. The selected fill is the theme orange
            // 218,142,32.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.Page,
                BackColor = Color.FromArgb(0, 152, 148),
                BorderColor = Color.FromArgb(167, 133, 88),
                ForeColor = Color.FromArgb(249, 251, 251),
                SelectedBackColor = Color.FromArgb(218, 142, 32),
                SelectedForeColor = Color.FromArgb(204, 204, 204),
                HoverBackColor = Color.FromArgb(0, 152, 148),
                HoverForeColor = Color.FromArgb(204, 204, 204),
                DisabledBackColor = Color.FromArgb(0, 152, 148),
                DisabledForeColor = Color.FromArgb(199,112,38),
                Font = ControlStyle.DefaultFont
            });

            // DialogBody uses font size 15 from CreateDefaultFont, and its text is white in every
            // state. Press turns the fill green 146,201,22, the same teal and green pair as the
            // keyboard keys, while hover keeps the normal 1,141,142.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.DialogBody,
                BackColor = Color.FromArgb(1, 141, 142),
                BorderColor = Color.FromArgb(204, 204, 204),
                ForeColor = Color.White,
                SelectedBackColor = Color.FromArgb(146, 201, 22),
                SelectedForeColor = Color.White,
                HoverBackColor = Color.FromArgb(1, 141, 142),
                HoverForeColor = Color.White,
                DisabledBackColor = Color.FromArgb(147, 151, 162),
                DisabledForeColor = Color.White,
                Font = ControlStyle.CreateDefaultFont(15F)
            });

            // PaymentFormFunc and SnackSettlePayment share fill 97,107,119, press colour 78,86,95
            // and disabled text 143,152,163. Their DisabledBackColor equals the normal fill.
            // SnackSettlePayment also draws a 3-wide 255,72,0 border when selected.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.PaymentFormFunc,
                BackColor = Color.FromArgb(97, 107, 119),
                ForeColor = Color.FromArgb(254, 254, 253),
                SelectedBackColor = Color.FromArgb(78,86,95),
                SelectedForeColor = Color.FromArgb(204, 204, 204),
                DisabledBackColor = Color.FromArgb(97, 107, 119),
                DisabledForeColor = Color.FromArgb(143, 152, 163),
                Font = ControlStyle.DefaultFont
            });

            // PaymentFormSettlement uses gold 207,164,86 for fill and border and brown 134,107,70
            // on press and hover. DisabledForeColor equals ForeColor (240,235,229), and no
            // DisabledBackColor is set.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.PaymentFormSettlement,
                ForeColor = Color.FromArgb(240, 235, 229),
                BackColor = Color.FromArgb(207, 164, 86),
                BorderColor = Color.FromArgb(207, 164, 86),
                SelectedBackColor = Color.FromArgb(134, 107, 70),
                SelectedForeColor = Color.FromArgb(204, 204, 204),
                HoverBackColor = Color.FromArgb(134, 107, 70),
                HoverForeColor = Color.FromArgb(204, 204, 204),
                DisabledForeColor = Color.FromArgb(240, 235, 229),
                Font = ControlStyle.DefaultFont
            });

            // OrderDishFunc is the only button style with ShowBottomLine, which draws
            // EnergyYellowPOS.line. The selected fill is 31,188,166, while the text stays 91,91,86
            // in both states. Its disabled colours are those of PaymentFormFunc.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.OrderDishFunc,
                BackColor = Color.FromArgb(233, 219, 205),
                ForeColor = Color.FromArgb(91, 91, 86),
                SelectedBackColor = Color.FromArgb(31, 188, 166),
                SelectedForeColor = Color.FromArgb(91, 91, 86),
                DisabledBackColor = Color.FromArgb(97, 107, 119),
                DisabledForeColor = Color.FromArgb(143, 152, 163),
                ShowBottomLine = true,
                BottomLineImg = EnergyYellowPOS.line,
                Font = ControlStyle.DefaultFont
            });

            // OrderDishKeyboard uses bold size 12. DisabledBackColor equals BackColor (0,127,116),
            // so disabled keys differ only by the dimmed teal text 74,147,140.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.OrderDishKeyboard,
                BackColor = Color.FromArgb(0, 127, 116),
                BorderColor = Color.FromArgb(0, 127, 116),
                ForeColor = Color.FromArgb(249, 251, 251),
                SelectedBackColor = Color.FromArgb(0, 103, 94),
                SelectedForeColor = Color.FromArgb(204, 204, 204),
                HoverBackColor = Color.FromArgb(0, 103, 94),
                HoverForeColor = Color.FromArgb(204, 204, 204),
                DisabledBackColor = Color.FromArgb(0, 127, 116),
                DisabledForeColor = Color.FromArgb(74, 147, 140),
                Font = ControlStyle.CreateDefaultFont(12F,FontStyle.Bold)
            });

            // PaymentFormPayType starts from Body's colours (fill 0,152,148, press 3,133,128,
            // disabled text 127,201,201) but keeps white text when selected. It turns on
            // DrawBorderWhenSeleced without setting DrawBorderWidth, unlike the two snack-settle
            // styles, which pass 3.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.PaymentFormPayType,
                ForeColor = Color.White,
                BackColor = Color.FromArgb(0, 152, 148),
                BorderColor = Color.FromArgb(0, 152, 148),
                SelectedBackColor = Color.FromArgb(3, 133, 128),
                SelectedForeColor = Color.White,
                HoverBackColor = Color.FromArgb(3, 133, 128),
                HoverForeColor = Color.FromArgb(204, 204, 204),
                DisabledForeColor = Color.FromArgb(127, 201, 201),
                Font = ControlStyle.DefaultFont,
                DrawBorderWhenSeleced=true,
                BorderColorWhenSeleced= Color.FromArgb(255, 72, 0)
            });

            // The font is built with new Font(family, 18) rather than CreateDefaultFont;
            // System.Drawing gives that constructor FontStyle.Regular and point units, reusing
            // only DefaultFont's family. Hover uses teal 3,133,128 and press uses brown
            // 134,107,70, whereas PaymentFormSettlement uses brown for both.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.PaymentFormSettlementForSnack,
                ForeColor = Color.FromArgb(240, 235, 229),
                BackColor = Color.FromArgb(207, 164, 86),
                BorderColor = Color.FromArgb(207, 164, 86),
                HoverBackColor = Color.FromArgb(3, 133, 128),
                HoverForeColor = Color.FromArgb(204, 204, 204),
                SelectedBackColor = Color.FromArgb(134, 107, 70),
                SelectedForeColor = Color.FromArgb(204, 204, 204),
                DisabledForeColor = Color.FromArgb(240, 235, 229),
                Font = new Font(ControlStyle.DefaultFont.FontFamily, 18)
            });

            // SnackSettleFunc repeats OrderDishFunc's colours, but instead of a bottom line it
            // draws a 3-wide 255,72,0 border when selected.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.SnackSettleFunc,
                BackColor = Color.FromArgb(233, 219, 205),
                ForeColor = Color.FromArgb(91, 91, 86),
                SelectedBackColor = Color.FromArgb(31, 188, 166),
                SelectedForeColor = Color.FromArgb(91, 91, 86),
                DisabledBackColor = Color.FromArgb(97, 107, 119),
                DisabledForeColor = Color.FromArgb(143, 152, 163),
                Font = ControlStyle.DefaultFont,
                DrawBorderWhenSeleced = true,
                DrawBorderWidth = 3,
                BorderColorWhenSeleced = Color.FromArgb(255, 72, 0)
            });

            // The colours match PaymentFormFunc exactly; the border settings (width 3, 255,72,0)
            // match SnackSettleFunc.
            ButtonStyles.Add(new ButtonStyle()
            {
                RegionType = ButtonRegionType.SnackSettlePayment,
                BackColor = Color.FromArgb(97, 107, 119),
                ForeColor = Color.FromArgb(254, 254, 253),
                SelectedBackColor = Color.FromArgb(78, 86, 95),
                SelectedForeColor = Color.FromArgb(204, 204, 204),
                DisabledBackColor = Color.FromArgb(97, 107, 119),
                DisabledForeColor = Color.FromArgb(143, 152, 163),
                Font = ControlStyle.DefaultFont,
                DrawBorderWhenSeleced = true,
                DrawBorderWidth = 3,
                BorderColorWhenSeleced = Color.FromArgb(255, 72, 0)
            });
        }

        /// <summary>
        /// Adds two entries, Body and DialogBody. They are identical except for GridColor
        /// (219,160,59 in Body, 219,200,163 in DialogBody) and the selected-row background
        /// (239,212,164 against the paler 244,227,192). Each entry builds its own Header and Row
        /// objects, so editing one grid's header leaves the other's untouched.
        /// </summary>
        protected override void InitGridStyles()
        {
            // Create-or-clear: two grid entries after every call.
            if (GridStyles == null)
            {
                GridStyles = new List<GridStyle>();
            }
            else
            {
                GridStyles.Clear();
            }

            // Row text is 97,94,89 and darkens to 60,59,59, the grid's own ForeColor, when
            // selected. Header text 221,214,201 sits on 216,160,56, the same fill as the FirstTool
            // paging bar. Both header and row use size 10.
            GridStyles.Add(new GridStyle() { RegionType = BodyOrDialogRegionType.Body, BackColor = Color.FromArgb(248, 240, 215), ForeColor = Color.FromArgb(60, 59, 59),
                GridColor= Color.FromArgb(219, 160, 59), BorderColor = Color.FromArgb(219, 200, 163),
                Header =new ControlStyle() { BackColor = Color.FromArgb(216, 160, 56), ForeColor = Color.FromArgb(221, 214, 201), Font = ControlStyle.CreateDefaultFont(10F) },
                Row =new SelectedControlStyle() { BackColor = Color.FromArgb(248, 240, 215), ForeColor = Color.FromArgb(97, 94, 89), SelectedForeColor = Color.FromArgb(60, 59, 59), SelectedBackColor = Color.FromArgb(239, 212, 164), Font = ControlStyle.CreateDefaultFont(10F) } });

            GridStyles.Add(new GridStyle() { RegionType = BodyOrDialogRegionType.DialogBody, BackColor = Color.FromArgb(248, 240, 215), ForeColor = Color.FromArgb(60, 59, 59),
                GridColor = Color.FromArgb(219, 200, 163), BorderColor = Color.FromArgb(219, 200, 163),
                Header = new ControlStyle() { BackColor = Color.FromArgb(216, 160, 56), ForeColor = Color.FromArgb(221, 214, 201), Font = ControlStyle.CreateDefaultFont(10F) },
                Row = new SelectedControlStyle() { BackColor = Color.FromArgb(248, 240, 215), ForeColor = Color.FromArgb(97, 94, 89), SelectedForeColor = Color.FromArgb(60, 59, 59), SelectedBackColor = Color.FromArgb(244, 227, 192), Font = ControlStyle.CreateDefaultFont(10F) } });
        }

        /// <summary>
        /// Adds nineteen module buttons, one per POSModuleNames value listed. Each carries normal,
        /// pressed and disabled images from EnergyYellowPOS, and the entries differ only in
        /// ModuleName and in the image set.
        /// </summary>
        protected override void InitModuleStyle()
        {
            // Create-or-clear keeps the list at nineteen entries. The LogOut entry's pressed image
            // is btn_zhuxiao_pressed_32, the same pressed image the floor, cash and cross-dish
            // LogOut entries use.
            if (ModuleButtonStyles == null)
            {
                ModuleButtonStyles = new List<ModuleButtonStyle>();
            }
            else
            {
                ModuleButtonStyles.Clear();
            }

            //预定
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.Book,
                BackgroundImg = EnergyYellowPOS.btn_yuding_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_yuding_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_yuding_disabled
            });

            //会员管理
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.MemberManagement,
                BackgroundImg = EnergyYellowPOS.btn_huiygl_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_huiygl_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_huiygl_disabled
            });

            //挂账管理
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.CreditManagement,
                BackgroundImg = EnergyYellowPOS.btn_guazgl_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_guazgl_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_guazgl_disabled
            });

            //查单
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.FindOrder,
                BackgroundImg = EnergyYellowPOS.btn_chadan_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_chadan_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_chadan_disabled
            });

            //收银
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.Payment,
                BackgroundImg = EnergyYellowPOS.btn_shouyin_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_shouyin_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_shouyin_disabled
            });

            //报表查询
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.Report,
                BackgroundImg = EnergyYellowPOS.btn_baobiao_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_baobiao_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_baobiao_disabled
            });

            //本机设置
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.Setting,
                BackgroundImg = EnergyYellowPOS.btn_benjishezhi_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_benjishezhi_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_benjishezhi_disabled
            });

            //超市
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.DaySettlement,
                BackgroundImg = EnergyYellowPOS.btn_rijie_normal,
                SelectedBackgroundImg =EnergyYellowPOS.btn_rijie_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_rijie_disabled
            });

            //交班 
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.Settlement,
                BackgroundImg = EnergyYellowPOS.btn_jiaoban_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_jiaoban_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_jiaoban_disabled
            });

            //更多 
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.More,
                BackgroundImg = EnergyYellowPOS.btn_genduo_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_genduo_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_genduo_disabled
            });

            //注销
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.LogOut,
                BackgroundImg = EnergyYellowPOS.btn_zhuxiao_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_zhuxiao_pressed_32,
                DisabledBackgroundImg = EnergyYellowPOS.btn_zhuxiao_disabled
            });

            //切换快餐
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.ChangeSnakeMode,
                BackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_disabled
            });

            //团体开台
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.GroupOpen,
                BackgroundImg = EnergyYellowPOS.btn_tuantikaitai_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_tuantikaitai_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_tuantikaitai_disabled
            });

            //挂账换框 
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.PayCreditBill,
                BackgroundImg = EnergyYellowPOS.btn_guazhanghuankuang_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_guazhanghuankuang_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_guazhanghuankuang_disabled
            });

            //修改密码 
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.EditPassword,
                BackgroundImg = EnergyYellowPOS.btn_xiugaimima_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_xiugaimima_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_xiugaimima_disabled
            });

            //锁屏 
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.SaleOut,
                BackgroundImg = EnergyYellowPOS.btn_guqing_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_guqing_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_guqing_disabled
            });

            //会员发卡 
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.MemberSendCard,
                BackgroundImg = EnergyYellowPOS.btn_huiyuanfaka_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_huiyuanfaka_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_huiyuanfaka_disabled
            });

            //积分兑换
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.ScoreExchange,
                BackgroundImg = EnergyYellowPOS.btn_jifenduihuan_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_jifenduihuan_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_jifenduihuan_disabled
            });

            //下载平板 
            ModuleButtonStyles.Add(new ModuleButtonStyle()
            {
                ModuleName = POSModuleNames.DownLoadImage,
                BackgroundImg = EnergyYellowPOS.btn_xiazaitup_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_xiazaitup_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_xiazaitup_disabled
            });
        }

        /// <summary>
        /// Builds the floor-page function-button styles. It first collects FuncItem objects from a
        /// new FloorPageFuncSelfSetting, then pairs each FloorFuncType value with the first item
        /// whose Name matches, using List.Find, and with three images. Find returns null when
        /// nothing matches, so an enum value whose item sits under some other parent ends up with a
        /// null FucItemName rather than throwing.
        /// </summary>
        protected override void InitFloorFuncItemStyle()
        {
            // Create-or-clear: a second call ends with sixteen entries, not thirty-two.
            if (FloorFuncItemButtonStyles == null)
            {
                FloorFuncItemButtonStyles = new List<FuncItemButtonStyle>();
            }
            else
            {
                FloorFuncItemButtonStyles.Clear();
            }

            // Keeps only the items whose parent is Navigation, CutManagement or More. FindAll
            // returns a new list, so the Add below changes only this filtered copy.
            List<FuncItem> items = new FloorPageFuncSelfSetting().DataSouce.FindAll(f => f.Parent.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.Navigation
            || f.Parent.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.CutManagement || f.Parent.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.More);
            // The lambda above reads f.Parent.Name, so every item in DataSouce needs a non-null
            // Parent, or FindAll throws NullReferenceException. This LogOut item is appended after
            // the filter and is never tested against it. If the filtered list already holds an
            // item named LogOut, the Find below returns that earlier item, because Find stops at
            // the first match.
            items.Add(new FuncItem(true) { Name = (int)FloorPageFuncSelfSetting.FloorFuncType.LogOut });

            // LogOut gets the same normal, pressed_32 and disabled images as the module-level
            // LogOut button.
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.LogOut),
                BackgroundImg = EnergyYellowPOS.btn_zhuxiao_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_zhuxiao_pressed_32,
                DisabledBackgroundImg = EnergyYellowPOS.btn_zhuxiao_disabled
            });
            // Each style below pairs one FloorFuncType value with its images. The entries
            // are not ordered by page position.
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.Reservation),
                BackgroundImg = EnergyYellowPOS.btn_yuding_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_yuding_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_yuding_disabled
            });
            // Each lookup below scans only the filtered list, so finding a FloorFuncType value
            // requires its item to have Navigation, CutManagement or More as its parent.
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.FindOrders),
                BackgroundImg = EnergyYellowPOS.btn_chadan_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_chadan_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_chadan_disabled
            });
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.PaymentUI),
                BackgroundImg = EnergyYellowPOS.btn_shouyin_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_shouyin_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_shouyin_disabled
            });
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.Report),
                BackgroundImg = EnergyYellowPOS.btn_baobiao_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_baobiao_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_baobiao_disabled
            });
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.LocalParameters),
                BackgroundImg = EnergyYellowPOS.btn_benjishezhi_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_benjishezhi_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_benjishezhi_disabled
            });
            // More also serves as a parent value in the filter above. This Find matches an item
            // whose own Name is More, not one of More's children.
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.More),
                BackgroundImg = EnergyYellowPOS.btn_genduo_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_genduo_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_genduo_disabled
            });
            // SnackUI reuses the images of the ChangeSnakeMode module button, so both show the
            // same picture.
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.SnackUI),
                BackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_disabled
            });
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.GroupOpenTable),
                BackgroundImg = EnergyYellowPOS.btn_tuantikaitai_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_tuantikaitai_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_tuantikaitai_disabled
            });
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.ChangePassword),
                BackgroundImg = EnergyYellowPOS.btn_xiugaimima_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_xiugaimima_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_xiugaimima_disabled
            });
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.SaleOutUI),
                BackgroundImg = EnergyYellowPOS.btn_guqing_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_guqing_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_guqing_disabled
            });
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.PrintKitBill),
                BackgroundImg = EnergyYellowPOS.btn_banjichuda_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_banjichuda_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_benjishezhi_disabled
            });
            // CutManagement is both a parent kept by the filter and an item Name looked up here.
            // The lookup returns an item only if one named CutManagement has one of the three kept
            // parents itself.
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.CutManagement),
                BackgroundImg = EnergyYellowPOS.btn_qiehuan_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_qiehuan_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_qiehuan_disabled
            });
            // The floor ShowDeskUI uses the EnergyYellowPOS images; the cross-dish ShowDeskUI
            // entry takes the PeacockBluePOS ones.
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.ShowDeskUI),
                BackgroundImg = EnergyYellowPOS.btn_xshizuomin_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_xshizuomin_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_xshizuomin_disabled
            });
            // The disabled image is the normal image, so disabled and enabled CrossDishMode
            // buttons use the same picture; only the pressed image differs.
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.CrossDishMode),
                BackgroundImg = EnergyYellowPOS.btn_huacai_yellow_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_huacai_yellow_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_huacai_yellow_normal
            });
            FloorFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)FloorPageFuncSelfSetting.FloorFuncType.SaveWineManager),
                BackgroundImg = EnergyYellowPOS.btn_cj_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_cj_disabled,
                DisabledBackgroundImg = EnergyYellowPOS.btn_cj_normal
            });
        }

        /// <summary>
        /// Builds eighteen cash-page function-button styles the same way as the floor method, but
        /// with no parent filter. Every item from CashPageFuncSelfSetting.DataSouce is searchable,
        /// plus an appended LogOut item. Compared with the floor list, it adds MemberManagement,
        /// DaySettlement, ShiftExchange, FloorUI, PowerCutPreSettle and OpenCashBox, and has no
        /// PaymentUI, Report, GroupOpenTable or PrintKitBill.
        /// </summary>
        protected override void InitCashFuncItemStyle()
        {
            // Create-or-clear: eighteen entries remain after a repeated call.
            if (CashFuncItemButtonStyles == null)
            {
                CashFuncItemButtonStyles = new List<FuncItemButtonStyle>();
            }
            else
            {
                CashFuncItemButtonStyles.Clear();
            }

            // There is no FindAll here, so the Add below goes into the very list object DataSouce
            // returned, not into a filtered copy.
            List<FuncItem> items = new CashPageFuncSelfSetting().DataSouce;
            // Find returns the first item named LogOut, so this appended item is the one used only
            // when DataSouce contains no LogOut item of its own.
            items.Add(new FuncItem(true) { Name = (int)CashPageFuncSelfSetting.CashFuncType.LogOut });

            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.LogOut),
                BackgroundImg = EnergyYellowPOS.btn_zhuxiao_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_zhuxiao_pressed_32,
                DisabledBackgroundImg = EnergyYellowPOS.btn_zhuxiao_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.Reservation),
                BackgroundImg = EnergyYellowPOS.btn_yuding_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_yuding_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_yuding_disabled
            });
            // MemberManagement has a cash-page entry but no floor-page entry in this class; its
            // images match the MemberManagement module button.
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.MemberManagement),
                BackgroundImg = EnergyYellowPOS.btn_huiygl_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_huiygl_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_huiygl_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.FindOrders),
                BackgroundImg = EnergyYellowPOS.btn_chadan_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_chadan_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_chadan_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.LocalParameters),
                BackgroundImg = EnergyYellowPOS.btn_benjishezhi_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_benjishezhi_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_benjishezhi_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.DaySettlement),
                BackgroundImg = EnergyYellowPOS.btn_rijie_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_rijie_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_rijie_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.ShiftExchange),
                BackgroundImg = EnergyYellowPOS.btn_jiaoban_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_jiaoban_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_jiaoban_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.More),
                BackgroundImg = EnergyYellowPOS.btn_genduo_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_genduo_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_genduo_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.SnackUI),
                BackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.ChangePassword),
                BackgroundImg = EnergyYellowPOS.btn_xiugaimima_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_xiugaimima_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_xiugaimima_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.SaleOutUI),
                BackgroundImg = EnergyYellowPOS.btn_guqing_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_guqing_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_guqing_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.ShowDeskUI),
                BackgroundImg = EnergyYellowPOS.btn_xshizuomin_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_xshizuomin_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_xshizuomin_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()//大厅有个切换扫描模式功能，和切换界面按钮放在统一位置
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.CutManagement),
                BackgroundImg = EnergyYellowPOS.btn_qiehuan_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_qiehuan_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_qiehuan_disabled
            });
            // FloorUI appears on the cash and cross-dish pages only. The same btn_loumian images
            // serve both.
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.FloorUI),
                BackgroundImg = EnergyYellowPOS.btn_loumian_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_loumian_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_loumian_disabled
            });
            // PowerCutPreSettle and OpenCashBox are styled only on the cash page here, each with
            // its own three images.
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.PowerCutPreSettle),
                BackgroundImg = EnergyYellowPOS.btn_tingdianyujie_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_tingdianyujie_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_tingdianyujie_disabled
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.OpenCashBox),
                BackgroundImg = EnergyYellowPOS.btn_kaiqianxiang_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_kaiqianxiang_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_kaiqianxiang_disabled
            });
            // CrossDishMode uses the same images as the floor entry, with the normal image again
            // standing in as the disabled image.
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.CrossDishMode),
                BackgroundImg = EnergyYellowPOS.btn_huacai_yellow_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_huacai_yellow_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_huacai_yellow_normal
            });
            CashFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CashPageFuncSelfSetting.CashFuncType.SaveWineManager),
                BackgroundImg = EnergyYellowPOS.btn_cj_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_cj_disabled,
                DisabledBackgroundImg = EnergyYellowPOS.btn_cj_normal
            });
        }

        /// <summary>
        /// Builds eight cross-dish function-button styles from CrossDishFuncSelfSetting.DataSouce,
        /// matched by CrossDishFuncType with no filter. Any type with no matching item gets a null
        /// FucItemName.
        /// </summary>
        protected override void InitCrossDishFuncItemStyle()
        {
            // Create-or-clear: eight entries after every call.
            if (CrossDishFuncItemButtonStyles == null)
            {
                CrossDishFuncItemButtonStyles = new List<FuncItemButtonStyle>();
            }
            else
            {
                CrossDishFuncItemButtonStyles.Clear();
            }

            // No sign-out item is added here. LoginOut gets a non-null FucItemName only if the
            // setting's data already contains it.
            List<FuncItem> items = new CrossDishFuncSelfSetting().DataSouce;
            // Lookups search the unfiltered DataSouce list, so only the Name has to match.
            CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CrossDishFuncSelfSetting.CrossDishFuncType.LocalParameters),
                BackgroundImg = EnergyYellowPOS.btn_benjishezhi_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_benjishezhi_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_benjishezhi_disabled
            });
            CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CrossDishFuncSelfSetting.CrossDishFuncType.SnackUI),
                BackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_qiehuankuaican_disabled
            });
            CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CrossDishFuncSelfSetting.CrossDishFuncType.SaleOutUI),
                BackgroundImg = EnergyYellowPOS.btn_guqing_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_guqing_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_guqing_disabled
            });
            // ShowDeskUI here takes all three images from PeacockBluePOS, while the floor and cash
            // ShowDeskUI entries use EnergyYellowPOS. Editing the yellow images therefore does not
            // change this button.
            CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CrossDishFuncSelfSetting.CrossDishFuncType.ShowDeskUI),
                BackgroundImg = PeacockBluePOS.btn_xshizuomin_normal,
                SelectedBackgroundImg = PeacockBluePOS.btn_xshizuomin_pressed,
                DisabledBackgroundImg = PeacockBluePOS.btn_xshizuomin_disabled
            });
            CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle()//大厅有个切换扫描模式功能，和切换界面按钮放在统一位置
            {
                FucItemName = items.Find(l => l.Name == (int)CrossDishFuncSelfSetting.CrossDishFuncType.CutManagement),
                BackgroundImg = EnergyYellowPOS.btn_qiehuan_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_qiehuan_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_qiehuan_disabled
            });
            // FloorUI uses the same btn_loumian images as the cash entry.
            CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CrossDishFuncSelfSetting.CrossDishFuncType.FloorUI),
                BackgroundImg = EnergyYellowPOS.btn_loumian_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_loumian_pressed,
                DisabledBackgroundImg = EnergyYellowPOS.btn_loumian_disabled
            });
            CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CrossDishFuncSelfSetting.CrossDishFuncType.LoginOut),
                BackgroundImg = EnergyYellowPOS.btn_zhuxiao_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_zhuxiao_pressed_32,
                DisabledBackgroundImg = EnergyYellowPOS.btn_zhuxiao_disabled
            });

            CrossDishFuncItemButtonStyles.Add(new FuncItemButtonStyle()
            {
                FucItemName = items.Find(l => l.Name == (int)CrossDishFuncSelfSetting.CrossDishFuncType.QueryCrossDish),
                BackgroundImg = EnergyYellowPOS.btn_huacaijilu_normal,
                SelectedBackgroundImg = EnergyYellowPOS.btn_huacaijilu_normal,
                DisabledBackgroundImg = EnergyYellowPOS.btn_huacaijilu_disabled
            });
        }

        /// <summary>
        /// Adds nine back-office module buttons keyed by BMModuleNames, each with normal, pressed
        /// and hover images from EnergyYellowBM. Unlike the POS module buttons, these carry a hover
        /// image and no disabled image.
        /// </summary>
        protected override void InitBMModuleStyle()
        {
            // Create-or-clear: nine entries after each call.
            if (BMModuleButtonStyles == null)
            {
                BMModuleButtonStyles = new List<BMModuleButtonStyle>();
            }
            else
            {
                BMModuleButtonStyles.Clear();
            }
            //基础资料
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.BasicData,
                BackgroundImg = EnergyYellowBM.btn_jichuziliao_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_jichuziliao_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_jichuziliao_hover,
            });

            //营业报表
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.BusinessReport,
                BackgroundImg = EnergyYellowBM.btn_yingyebaobiao_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_yingyebaobiao_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_yingyebaobiao_hover
            });

            //财务管理
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.Financial,
                BackgroundImg = EnergyYellowBM.btn_caiwuguanli_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_caiwuguanli_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_caiwuguanli_hover
            });

            //营销管理
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.Marketing,
                BackgroundImg = EnergyYellowBM.btn_yingxiaoguanli_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_yingxiaoguanli_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_yingxiaoguanli_hover
            });

            //打印管理
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.Print,
                BackgroundImg = EnergyYellowBM.btn_dayinguanli_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_dayinguanli_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_dayinguanli_hover
            });

            //短信管理
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.SMS,
                BackgroundImg = EnergyYellowBM.btn_duanxin_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_duanxin_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_duanxin_hover
            });

            //系统管理
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.SystemSetting,
                BackgroundImg = EnergyYellowBM.btn_xitongguanli_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_xitongguanli_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_xitongguanli_hover
            });

            //显示闪打
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.OnlinePrint,
                BackgroundImg = EnergyYellowBM.btn_xianshanday_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_xianshanday_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_xianshanday_hover
            });

            //功能节点控制
            BMModuleButtonStyles.Add(new BMModuleButtonStyle()
            {
                ModuleName = BMModuleNames.POSFuncSetting,
                BackgroundImg = EnergyYellowBM.btn_gongnengjdy_normal,
                SelectedBackgroundImg = EnergyYellowBM.btn_gongnengjdy_pressed,
                HoverBackgroundImg = EnergyYellowBM.btn_gongnengjdy_hover
            });
        }

        /// <summary>
        /// Adds seven entries, one per TableStateType value. Every entry shares background
        /// 217,209,196 and selected background 205,140,38. The states differ by NumBorderColor,
        /// which equals SelectedNumBorderColor in every state except Empty.
        /// </summary>
        protected override void InitTableStateButtonStyle()
        {
            // Create-or-clear: the list ends with seven entries however often this runs.
            if (TableStateButtonStyles == null)
            {
                TableStateButtonStyles = new List<TableStateButtonStyle>();
            }
            else
            {
                TableStateButtonStyles.Clear();
            }

            // Empty is the only state that sets ForeColor and NumColor. Its number border equals
            // the background in both states: 217,209,196 normally and 205,140,38 when selected.
            // The border therefore blends into the fill, whereas the other states keep a coloured
            // border when selected.
            TableStateButtonStyles.Add(new TableStateButtonStyle()
            {
                TableStateType = TableStateType.Empty,
                ForeColor = Color.FromArgb(0, 128, 117),
                NumColor = Color.FromArgb(154, 100, 0),
                SelectedBackColor = Color.FromArgb(205, 140, 38),
                SelectedNumBorderColor = Color.FromArgb(205, 140, 38),
                BackColor = Color.FromArgb(217, 209, 196),
                NumBorderColor = Color.FromArgb(217, 209, 196)
            });

            // Taken's border teal 39,170,165 is the same colour as the Taken dining-table
            // background.
            TableStateButtonStyles.Add(new TableStateButtonStyle()
            {
                TableStateType = TableStateType.Taken,
                SelectedBackColor = Color.FromArgb(205, 140, 38),
                SelectedNumBorderColor = Color.FromArgb(39, 170, 165),
                BackColor = Color.FromArgb(217, 209, 196),
                NumBorderColor = Color.FromArgb(39, 170, 165)
            });

            // Preorder's border 207,164,86 is the same gold as the Reservation dining-table
            // background.
            TableStateButtonStyles.Add(new TableStateButtonStyle()
            {
                TableStateType =TableStateType.Preorder,
                SelectedBackColor = Color.FromArgb(205, 140, 38),
                SelectedNumBorderColor = Color.FromArgb(207, 164, 86),
                BackColor = Color.FromArgb(217, 209, 196),
                NumBorderColor = Color.FromArgb(207, 164, 86)
            });

            TableStateButtonStyles.Add(new TableStateButtonStyle()
            {
                TableStateType =TableStateType.Bill,
                SelectedBackColor = Color.FromArgb(205, 140, 38),
                SelectedNumBorderColor = Color.FromArgb(58, 153, 197),
                BackColor = Color.FromArgb(217, 209, 196),
                NumBorderColor = Color.FromArgb(58, 153, 197)
            });

            TableStateButtonStyles.Add(new TableStateButtonStyle()
            {
                TableStateType =TableStateType.CheckedOut,
                SelectedBackColor = Color.FromArgb(205, 140, 38),
                SelectedNumBorderColor = Color.FromArgb(65, 191, 118),
                BackColor = Color.FromArgb(217, 209, 196),
                NumBorderColor = Color.FromArgb(65, 191, 118)
            });

            TableStateButtonStyles.Add(new TableStateButtonStyle()
            {
                TableStateType = TableStateType.Disable,
                SelectedBackColor = Color.FromArgb(205, 140, 38),
                SelectedNumBorderColor = Color.FromArgb(147, 151, 162),
                BackColor = Color.FromArgb(217, 209, 196),
                NumBorderColor = Color.FromArgb(147, 151, 162)
            });

            TableStateButtonStyles.Add(new TableStateButtonStyle()
            {
                TableStateType = TableStateType.NoPreOrder,
                SelectedBackColor = Color.FromArgb(205, 140, 38),
                SelectedNumBorderColor = Color.FromArgb(148, 168, 152),
                BackColor = Color.FromArgb(217, 209, 196),
                NumBorderColor = Color.FromArgb(148, 168, 152)
            });
        }

        /// <summary>
        /// Adds nine paging-container styles keyed by RegionType, each with its own
        /// SelectedControlStyle for items. Three set a separator image (SpiltItemImage):
        /// RightChildBody from EnergyYellowPOS, and OrderDishFunc and Bottom from PeacockBluePOS.
        /// SpecialHighlight items use identical normal and selected colours, so selection shows
        /// only through their 255,72,0 border.
        /// </summary>
        protected override void InitPagingContainerStyle()
        {
            // Create-or-clear: nine entries after every call.
            if (PagingContainerStyles == null)
            {
                PagingContainerStyles = new List<PagingContainerStyle>();
            }
            else
            {
                PagingContainerStyles.Clear();
            }

            // RightChildBody items sit on the container colour 217,209,196. When selected they
            // turn 205,140,38 with near-white 217,218,218 text, at size 9.5.
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.RightChildBody,
                BackColor = Color.FromArgb(217, 209, 196),
                SpiltItemImage = EnergyYellowPOS.fengexian,
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(217, 209, 196),
                    ForeColor = Color.FromArgb(44, 44, 44),
                    SelectedBackColor = Color.FromArgb(205, 140, 38),
                    SelectedForeColor = Color.FromArgb(217, 218, 218),
                    Font = ControlStyle.CreateDefaultFont(9.5F)
                }
            });


            // FirstTool's fill 216,160,56 matches the grid header and the LeftTab border. Items
            // share the container background, so unselected items merge with the bar until
            // selection turns them 242,202,127.
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.FirstTool,
                BackColor = Color.FromArgb(216, 160, 56),
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(216, 160, 56),
                    ForeColor = Color.White,
                    SelectedBackColor = Color.FromArgb(242, 202, 127),
                    SelectedForeColor = Color.FromArgb(156, 93, 19),
                    Font = ControlStyle.CreateDefaultFont(13F)
                }
            });

            // SecondTool keeps the text at 252,252,249 in both states; only the item background
            // changes, from 198,125,43 to 227,185,106.
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.SecondTool,
                BackColor = Color.FromArgb(198, 125, 43),
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(198, 125, 43),
                    ForeColor = Color.FromArgb(252, 252, 249),
                    SelectedBackColor = Color.FromArgb(227, 185, 106),
                    SelectedForeColor = Color.FromArgb(252, 252, 249),
                    Font = ControlStyle.CreateDefaultFont(10.5F)
                }
            });

            // ThirdTool shows teal 32,183,163 text on 217,209,196. Selection swaps to a 24,156,145
            // fill with near-white text.
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.ThirdTool,
                BackColor = Color.FromArgb(217, 209, 196),
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(217, 209, 196),
                    ForeColor = Color.FromArgb(32, 183, 163),
                    SelectedBackColor = Color.FromArgb(24, 156, 145),
                    SelectedForeColor = Color.FromArgb(244, 249, 250),
                    Font = ControlStyle.CreateDefaultFont(9.5F)
                }
            });

            //开台用;备注里面用
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.Body,
                BackColor = Color.FromArgb(71, 71, 71),
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(166, 133, 88),
                    ForeColor = Color.FromArgb(214, 209, 206),
                    SelectedBackColor = Color.FromArgb(24, 156, 145),
                    SelectedForeColor = Color.FromArgb(244, 249, 250),
                    Font = ControlStyle.CreateDefaultFont(10.5F)
                }
            });

            //弹劫
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.DialogBody,
                BackColor = Color.FromArgb(249, 245, 229),
                BorderColor = Color.FromArgb(219, 200, 163),
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(0, 127, 116),
                    ForeColor = Color.FromArgb(240, 240, 240),
                    SelectedBackColor = Color.FromArgb(1, 103, 94),
                    SelectedForeColor = Color.FromArgb(244, 249, 250),
                    DrawBorderWhenSeleced=true,
                    BorderColorWhenSeleced= Color.FromArgb(255, 72, 0),
                    Font = ControlStyle.CreateDefaultFont(10.5F)
                }
            });

            // OrderDishFunc uses dark slate 59,70,75 for the container, its border and its items.
            // Its selected fill 31,188,166 matches the OrderDishFunc button's selected colour.
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.OrderDishFunc,
                BackColor = Color.FromArgb(59, 70, 75),
                BorderColor = Color.FromArgb(59, 70, 75),
                SpiltItemImage = PeacockBluePOS.fengexian,
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(59, 70, 75),
                    ForeColor = Color.FromArgb(255, 255, 255),
                    SelectedBackColor = Color.FromArgb(31, 188, 166),
                    SelectedForeColor = Color.FromArgb(217, 218, 218),
                    Font = ControlStyle.CreateDefaultFont(10.5F)
                }
            });

            // Bottom uses the same item colours as RightChildBody except for white selected text,
            // size 10.5 instead of 9.5, and a PeacockBluePOS separator.
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.Bottom,
                BackColor = Color.FromArgb(217, 209, 196),
                SpiltItemImage = PeacockBluePOS.fengexian,
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(217, 209, 196),
                    ForeColor = Color.FromArgb(44, 44, 44),
                    SelectedBackColor = Color.FromArgb(205, 140, 38),
                    SelectedForeColor = Color.White,
                    Font = ControlStyle.CreateDefaultFont(10.5F)
                }
            });

            //勾台用
            PagingContainerStyles.Add(new PagingContainerStyle()
            {
                RegionType = RegionType.SpecialHighlight,
                BackColor = Color.FromArgb(181, 181, 181),
                ItemStyle = new SelectedControlStyle()
                {
                    BackColor = Color.FromArgb(167, 133, 88),
                    ForeColor = Color.FromArgb(221, 221, 221),
                    SelectedBackColor = Color.FromArgb(167, 133, 88),
                    SelectedForeColor = Color.FromArgb(221, 221, 221),
                    DrawBorderWhenSeleced = true,
                    BorderColorWhenSeleced = Color.FromArgb(255, 72, 0),
                    Font = ControlStyle.CreateDefaultFont(10.5F)
                }
            });
        }

        /// <summary>
        /// Adds eight dining-table styles by DiningTableStatusType, then sets the selection border
        /// on all of them in one pass. Only Taken sets ForeColor, SelectedForeColor and FontColor.
        /// </summary>
        protected override void InitDiningTableStyle()
        {
            // Create-or-clear, so the ForEach below sees exactly the eight new entries.
            if (DiningTableStyles == null)
            {
                DiningTableStyles = new List<DiningTableStyle>();
            }
            else
            {
                DiningTableStyles.Clear();
            }


            //空闲
            DiningTableStyles.Add(new DiningTableStyle()
            {
                Status = DiningTableStatusType.Empty,
                TableNameOrCodeColor = Color.White,
                BackColor = Color.FromArgb(39, 170, 165)
            });

            //占用
            DiningTableStyles.Add(new DiningTableStyle()
            {
                Status = DiningTableStatusType.Taken,
                TableNameOrCodeColor = Color.White,
                BackColor = Color.FromArgb(39, 170, 165),
                ForeColor = Color.FromArgb(50, 50, 50),
                SelectedForeColor = Color.FromArgb(207, 164, 86),
                FontColor = Color.FromArgb(44, 44, 44)
            });

            // CheckedOut looks the same as Empty (teal background, white text). Taken adds further
            // text colours on the same teal.
            DiningTableStyles.Add(new DiningTableStyle()
            {
                Status = DiningTableStatusType.CheckedOut,
                TableNameOrCodeColor = Color.White,
                BackColor = Color.FromArgb(39, 170, 165)
            });

            //已预定
            DiningTableStyles.Add(new DiningTableStyle()
            {
                Status = DiningTableStatusType.Reservation,
                TableNameOrCodeColor = Color.White,
                BackColor = Color.FromArgb(207, 164, 86)
            });

            //申请买单
            DiningTableStyles.Add(new DiningTableStyle()
            {
                Status = DiningTableStatusType.Bill,
                TableNameOrCodeColor = Color.White,
                BackColor = Color.FromArgb(65, 191, 118)
            });

            //无法订房
            DiningTableStyles.Add(new DiningTableStyle()
            {
                Status = DiningTableStatusType.NoReservation,
                TableNameOrCodeColor = Color.White,
                BackColor = Color.FromArgb(147, 151, 162)
            });

            //付款中
            DiningTableStyles.Add(new DiningTableStyle()
            {
                Status = DiningTableStatusType.Paying,
                TableNameOrCodeColor = Color.White,
                BackColor = Color.FromArgb(58, 153, 197)
            });

            //清台申请中
            DiningTableStyles.Add(new DiningTableStyle()
            {
                Status = DiningTableStatusType.LgoutApplySwitching,
                TableNameOrCodeColor = Color.White,
                BackColor = Color.FromArgb(151, 171, 155)
            });

            // Runs after every Add, so all eight entries get DrawBorderWhenSeleced and the
            // 255,73,0 border. A style added after this loop would get neither.
            DiningTableStyles.ForEach(o =>
            {
                o.BorderColorWhenSeleced = Color.FromArgb(255, 73, 0);
                o.DrawBorderWhenSeleced = true;
            });
        }

        /// <summary>
        /// Adds five tab styles by TabStyle.TabControlType. BookTab and SexTab are identical in
        /// every property they set, and neither sets a Font; the other three do.
        /// </summary>
        protected override void InitTabStyles()
        {
            // Create-or-clear: five entries after each call.
            if (TabStyles == null)
            {
                TabStyles = new List<TabStyle>();
            }
            else
            {
                TabStyles.Clear();
            }

            // LeftTab is bold at size 11. It is the only tab style that sets SelectedFlagColor,
            // and that colour, its border and its selected text all use 216,160,56, while the
            // selected background is 255,248,235.
            TabStyles.Add(new TabStyle()
            {
                TabType = TabStyle.TabControlType.LeftTab,
                Font = ControlStyle.CreateDefaultFont(11F, FontStyle.Bold),
                BackColor = Color.FromArgb(231, 232, 222),
                ForeColor = Color.FromArgb(96, 100, 100),
                BorderColor = Color.FromArgb(216, 160, 56),
                ItemStyle = new SelectedControlStyle()
                {
                    SelectedForeColor = Color.FromArgb(216, 160, 56),
                    SelectedBackColor = Color.FromArgb(255, 248, 235),
                    SelectedFlagColor = Color.FromArgb(216, 160, 56)
                }
            });

            

            // RptButtonTab shows 154,100,0 text on 253,229,175. Selected tabs turn white on
            // 194,136,26.
            TabStyles.Add(new TabStyle() 
            { 
                TabType = TabStyle.TabControlType.RptButtonTab, 
                Font = ControlStyle.CreateDefaultFont(11F),
                BackColor = Color.FromArgb(253, 229, 175),
                ForeColor = Color.FromArgb(154, 100, 0),
                BorderColor = Color.FromArgb(188, 126, 12) ,
                ItemStyle = new SelectedControlStyle()
                {
                    SelectedForeColor = Color.FromArgb(255, 255, 255),
                    SelectedBackColor = Color.FromArgb(194, 136, 26)
                }
            });

            // SaleOutTab shows white text in both states on dark 58,70,73. Its selected fill
            // 178,129,82 equals its border colour.
            TabStyles.Add(new TabStyle()
            {
                TabType = TabStyle.TabControlType.SaleOutTab,
                BackColor = Color.FromArgb(58, 70, 73),
                ForeColor = Color.FromArgb(255, 255, 255),
                BorderColor = Color.FromArgb(178, 129, 82),
                Font = ControlStyle.CreateDefaultFont(11F),
                ItemStyle = new SelectedControlStyle()
                {
                    SelectedForeColor = Color.FromArgb(255, 255, 255),
                    SelectedBackColor = Color.FromArgb(178, 129, 82)
                }
            });

            // BookTab keeps the grey palette and marks selection with 0,156,139 text on
            // 195,192,185.
            TabStyles.Add(new TabStyle() 
            { 
                TabType = TabStyle.TabControlType.BookTab, 
                BackColor = Color.FromArgb(152, 148, 143),
                ForeColor = Color.FromArgb(96, 100, 100),
                BorderColor = Color.FromArgb(131, 128, 123),
                ItemStyle = new SelectedControlStyle()
                {
                    SelectedForeColor = Color.FromArgb(0, 156, 139),
                    SelectedBackColor = Color.FromArgb(195,192,185)
                }
            });

            TabStyles.Add(new TabStyle() 
            { 
                TabType = TabStyle.TabControlType.SexTab, 
                BackColor = Color.FromArgb(152, 148, 143),
                ForeColor = Color.FromArgb(96, 100, 100),
                BorderColor = Color.FromArgb(131, 128, 123),
                ItemStyle = new SelectedControlStyle()
                {
                    SelectedForeColor = Color.FromArgb(0, 156, 139),
                    SelectedBackColor = Color.FromArgb(195, 192, 185)
                }
            });
        }

        /// <summary>
        /// Adds ten region styles keyed by RegionType, mostly backgrounds. Only Status and
        /// SettlementPreview also set ForeColor. Module uses the theme orange 218,142,32, and
        /// Bottom uses the 217,209,196 shared by many controls.
        /// </summary>
        protected override void InitRegionStyle()
        {
            // Create-or-clear: ten entries after every call.
            if (RegionStyles == null)
            {
                RegionStyles = new List<ControlStyle>();
            }
            else
            {
                RegionStyles.Clear();
            }

            //正文背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.Body,
                BackColor = Color.FromArgb(255, 247, 236)
            });

            //底栏背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.Bottom,
                BackColor = Color.FromArgb(217, 209, 196)
            });

            //模块栏背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.Module,
                BackColor = Color.FromArgb(218, 142, 32)
            });

            //左右菜单或包含文本框的背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.RightChildBody,
                BackColor = Color.FromArgb(230, 230, 222)
            });

            //状态栏背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.Status,
                BackColor = Color.FromArgb(25, 43, 40),
                ForeColor = Color.FromArgb(81, 84, 82)
            });

            //对话框或包含文本框的背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.DialogBody,
                BackColor = Color.FromArgb(255, 248, 235)
            });

            //报表背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.RptBackground,
                BackColor = Color.FromArgb(255, 248, 235)
            });

            //预结单区正文背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.SettlementPreview,
                BackColor = Color.FromArgb(255, 254, 241),
                ForeColor = Color.Black
            });

            //点菜功能键区正文背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.OrderDishFunc,
                BackColor = Color.FromArgb(224, 218, 205),
            });

            //对话框分组框的背景色
            RegionStyles.Add(new ControlStyle()
            {
                RegionType = RegionType.DialogGroupbox,
                BackColor = Color.FromArgb(250, 244, 230)
            });
        }

        /// <summary>
        /// Unlike the list methods, this assigns a new BMLeftMenuStyle each call, replacing the
        /// previous object outright. Parent and sub items share text, selected and hover colours.
        /// They differ in background (245 against 240 grey) and in the bottom border line, which
        /// only parent items draw, in 213,213,213. HoverBackColor equals BackColor, so hover
        /// changes only the text, to 205,140,38. ExpandImg uses the pressed arrow and ShrinkImg the
        /// normal one.
        /// </summary>
        protected override void InitBMLeftMenuStyle()
        {
            BMLeftMenuStyle = new BMLeftMenuStyle()
            {
                BackColor = Color.FromArgb(245, 245, 245),
                Font = ControlStyle.CreateDefaultFont(11F),

                ParentItemStyle = new BMLeftMenuItemStyle()
                {
                    BackColor = Color.FromArgb(245, 245, 245),
                    ForeColor = Color.FromArgb(81, 81, 81),
                    SelectedBackColor = Color.FromArgb(205, 140, 38),
                    SelectedForeColor = Color.White,
                    ExpandImg = EnergyYellowBM.btn_xiala_pressed,
                    ShrinkImg = EnergyYellowBM.btn_xiala_normal,
                    ShowBottomBorderLine = true,
                    BorderColor = Color.FromArgb(213, 213, 213),
                    HoverBackColor = Color.FromArgb(245,245, 245),
                    HoverForeColor = Color.FromArgb(205, 140, 38)
                },
                SubItemStyle = new BMLeftMenuItemStyle()
                {
                    BackColor = Color.FromArgb(240, 240, 240),
                    ForeColor = Color.FromArgb(81, 81, 81),
                    SelectedBackColor = Color.FromArgb(205, 140, 38),
                    SelectedForeColor = Color.White,
                    ExpandImg = EnergyYellowBM.btn_xiala_pressed,
                    ShrinkImg = EnergyYellowBM.btn_xiala_normal,
                    ShowBottomBorderLine = false,
                    HoverBackColor = Color.FromArgb(240, 240, 240),
                    HoverForeColor = Color.FromArgb(205, 140, 38)
                }
            };
        }

        /// <summary>
        /// Replaces ImgResources with a new ImgResource for SkinType.EnergyYellow on every call.
        /// </summary>
        protected override void InitImgResources()
        {
            ImgResources = new ImgResource(ImgResource.SkinType.EnergyYellow);
        }

        /// <summary>
        /// The display title, separate from SkinName below.
        /// </summary>
        public override string SkinTitle
        {
            get { return "活力黄"; }
        }

        /// <summary>
        /// Returns the class name as a literal, so renaming the class leaves this string unchanged
        /// unless it is edited too.
        /// </summary>
        public override string SkinName
        {
            get { return "EnergyYellowApplicationStyle"; }
        }
    }
}
