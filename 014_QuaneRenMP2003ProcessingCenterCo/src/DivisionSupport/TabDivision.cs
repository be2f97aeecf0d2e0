using System;
using System.Windows.Forms;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.DivisionSupport
{
    /// <summary>
    /// Tab division controller.
    /// </summary>
    internal class TabDivision : IDisposable
    {
        /// <summary> Tab control. </summary>
        private TabControl tabControl;

        /// <summary> TabDivision page. </summary>
        private TabPage tabPage;

        /// <summary> Division. </summary>
        private Division division;

        /// <summary> Image key for tab page. </summary>
        private string imageKey;

        /// <summary>
        /// Creates an instance of <see cref="TabDivision"/>.
        /// </summary>
        /// <param name="division">
        /// Division on which base tab should be created.
        /// </param>
        /// <param name="tabControl">
        /// Tab control where new tab page should be placed.
        /// </param>
        /// <exception cref="ArgumentNullException"/>
        public TabDivision(Division division, TabControl tabControl)
            : this(division, tabControl, -1)
        { }

        /// <summary>
        /// Creates an instance of <see cref="TabDivision"/>.
        /// </summary>
        /// <param name="division">
        /// Division on which base tab should be created.
        /// </param>
        /// <param name="tabControl">
        /// Tab control where new tab page should be placed.
        /// </param>
        /// <param name="index">
        /// Index in tab collection where new tab page should be placed.
        /// </param>
        /// <exception cref="ArgumentNullException"/>
        public TabDivision(Division division, TabControl tabControl, int index)
        {
            if (division == null)
            {
                throw new ArgumentNullException("division");
            }
            if (tabControl == null)
            {
                throw new ArgumentNullException("tabControl");
            }

            this.division = division;
            this.tabControl = tabControl;

            // The tab control must already have an ImageList; the images of every tab are kept in
            // that shared list.
            ImageList imageList = tabControl.ImageList;

            // A fresh key per tab keeps images of divisions with the same name from clashing, and
            // lets Dispose remove just this image.
            imageKey = Guid.NewGuid().ToString();
            imageList.Images.Add(imageKey, division.Image);

            tabPage = new TabPage();
            tabPage.Text = division.Name;
            if (index >= 0)
            {
                tabControl.TabPages.Insert(index, tabPage);
            }
            else
            {
                tabControl.TabPages.Add(tabPage);
            }
            // Set after the page joins the control so the key resolves against the control's
            // ImageList.
            tabPage.ImageKey = imageKey;
        }

        /// <summary>
        /// Division corresponding for the tab.
        /// </summary>
        public Division Division
        {
            get
            {
                return division;
            }
        }

        /// <summary>
        /// Returns tab page image key.
        /// </summary>
        public string ImageKey
        {
            get
            {
                return imageKey;
            }
        }

        /// <summary>
        /// Returns index of the division tab.
        /// </summary>
        public int TabIndex
        {
            get
            {
                // Computed on each call; it is -1 after Dispose removed the page, and using it
                // after that throws because tabControl is null.
                return tabControl.TabPages.IndexOf(tabPage);
            }
        }

        #region IDisposable implementation

        /// <summary>
        /// Removes tab page from the tab control.
        /// Should be called to release unmanaged resources before finalizer works.
        /// </summary>
        public void Dispose()
        {
            tabControl.TabPages.Remove(tabPage);
            // Removes only this tab's image, leaving other tabs' images in the shared list in
            // place.
            tabControl.ImageList.Images.RemoveByKey(imageKey);
            tabPage.Dispose();

            // Fields are cleared, so a second Dispose call throws instead of acting twice.
            tabControl = null;
            tabPage = null;
            division = null;
        }

        #endregion
    }
}
