/*
 * Exercises PagingContainer's paging, page buttons, paging events and selection on a fixed layout
 * holding 20 string items. Each test runs on an STA thread and drives controls through Sta.Press
 * and Sta.Click. Item controls are told apart from page buttons by a string Tag with the item
 * prefix, and buttons are found by their Text.
 */
using System.Drawing;
using System.Windows.Forms;
using DALLALIN.RMS.WinControls.POS;
using Xunit;

namespace DALLALIN.RMS.Tests.WinControls
{
    public class PagingContainerTests
    {
        // 500 x 120 with 96 x 54 items and a 4 px left/top margin holds 5 columns and 2 rows.
        private static PagingContainer Create(int count, POSPageBtnType buttons)
        {
            // The fixed layout fits 5 columns because 5 × (96 + 4) = 500, and 2 rows because 2 ×
            // (54 + 4) = 116 stays within 120.
            var container = new PagingContainer
            {
                Size = new Size(500, 120),
                ItemZoomType = PagingContainerItemZoomType.FixedSizeAndAutoNum,
                IsMultiRow = true,
                ItemDisplaySize = new Size(96, 54),
                ItemMargin = new Padding(4, 4, 0, 0),
                PageBtnStyle = new PageBtnStyle { PageBtnType = buttons }
            };
            container.DataSource = Enumerable.Range(1, count).Select(i => "菜品" + i).ToList();
            return container;
        }

        private static List<object> Items(PagingContainer container)
        {
            // Returns the Tags of the items on the current page in ItemControls order, leaving out
            // the page buttons.
            return container.ItemControls.Cast<Control>().Where(c => c.Tag is string s && s.StartsWith("菜品")).Select(c => c.Tag).ToList();
        }

        private static Control Button(PagingContainer container, string text)
        {
            // Single fails the test when the button is missing or appears more than once.
            return container.ItemControls.Cast<Control>().Single(c => c.Text == text);
        }

        [Fact]
        public void ThePageButtonPagesThroughTheItemsAndWrapsToTheFirstPage()
        {
            Sta.Run(() =>
            {
                // Ten slots less the page button leave nine items a page: 20 items make 3 pages.
                var container = Create(20, POSPageBtnType.OnlyPageBtn);
                var paged = new List<int>();
                container.AfterPaged += (s, e) => paged.Add(e.PageIndex);

                // Nine a page splits the items into 1–9, 10–18 and 19–20; the button's Tag shows
                // the page one-based.
                Assert.Equal(3, container.PageCount);
                Assert.Equal(Enumerable.Range(1, 9).Select(i => (object)("菜品" + i)), Items(container));
                Assert.Equal("1/3", Button(container, "翻页").Tag);

                Sta.Press(Button(container, "翻页"));
                Sta.Press(Button(container, "翻页"));
                Assert.Equal(new object[] { "菜品19", "菜品20" }, Items(container));
                Assert.Equal("3/3", Button(container, "翻页").Tag);

                Sta.Press(Button(container, "翻页"));
                Assert.Equal(0, container.PageIndex);
                // The wrap from the last page back to page 0 also raises AfterPaged, hence the
                // trailing 0.
                Assert.Equal(new[] { 1, 2, 0 }, paged);
            });
        }

        [Fact]
        public void PreviousAndNextStopAtTheEndsUnlessPagingLoops()
        {
            Sta.Run(() =>
            {
                // Two buttons leave eight items a page: 20 items make 3 pages.
                var container = Create(20, POSPageBtnType.PreviousAndNext);
                var before = new List<int>();
                container.BeforePage += (s, e) => before.Add(e.PageIndex);

                // Previous on the first page stays at 0 and, as the recorded list later shows,
                // raises no BeforePage.
                Sta.Press(Button(container, "上一页"));
                Assert.Equal(0, container.PageIndex);
                Sta.Press(Button(container, "下一页"));
                Sta.Press(Button(container, "下一页"));
                Sta.Press(Button(container, "下一页"));
                // Eight a page gives pages 1–8, 9–16 and 17–20, so the third Next on the last page
                // stays at index 2 and raises no event.
                Assert.Equal(2, container.PageIndex);
                Assert.Equal(new object[] { "菜品17", "菜品18", "菜品19", "菜品20" }, Items(container));
                Assert.Equal(new[] { 1, 2 }, before);

                container.PageControlType = PagingContainerPageControlType.Loop;
                container.DataSource = container.DataSource;
                Sta.Press(Button(container, "上一页"));
                // The expected 2 is the last page, reached by Previous wrapping from the first
                // page once Loop is set and DataSource is reassigned.
                Assert.Equal(2, container.PageIndex);
            });
        }

        [Fact]
        public void ClickingAnItemSelectsItAndRaisesItemClick()
        {
            Sta.Run(() =>
            {
                var container = Create(20, POSPageBtnType.OnlyPageBtn);
                object clicked = null;
                container.ItemClick += (s, e) => clicked = e.ItemData;

                // 菜品3 is on the first page, so its control exists without paging; Click raises
                // OnMouseClick on it.
                Sta.Click(container.ItemControls.Cast<Control>().First(c => "菜品3".Equals(c.Tag)));
                Assert.Equal("菜品3", clicked);
                Assert.Equal(new[] { "菜品3" }, container.GetSelecedItemDatas<string>());

                // Selecting by data turns to the page that holds it.
                container.SetItemSelectedByData("菜品12");
                // 菜品12 falls in items 10–18, the second page, which has index 1.
                Assert.Equal(1, container.PageIndex);
                Assert.Equal(new[] { "菜品12" }, container.GetSelecedItemDatas<string>());
            });
        }
    }
}
