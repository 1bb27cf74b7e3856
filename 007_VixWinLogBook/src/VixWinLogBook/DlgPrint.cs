/*
 * A print dialog that lays out the images in BusinessLogic.Images as a paged text report, grouped
 * either by patient or by image type, shows it in a PrintPreviewControl and sends it to the
 * printer. Every PrintPage callback runs the same layout code. When Doprint is false, the code
 * only moves _linePos and currentImageIndex, which lets the first callback of a job count the
 * pages and later callbacks skip pages before FromPage. A _currentPage of 0 marks the start of a
 * job, and the counters return to 0 when the last page is emitted or ToPage is passed. The radio
 * buttons re-sort the view and invalidate the preview, and the printer dialog narrows the page
 * range.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Resources;
using KaVo.DS.DigeXam.Controls;

namespace VixWinLogBook
{
    /// <summary>
    /// LogBook app "print image list" dialog 
    /// </summary>
    public class DlgPrint : Form
    {
        /// <summary>
        /// Name: components
        /// Required designer variable
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Name: m_ttDlgPrint
        /// Tooltip for DlgPrint form
        /// </summary>
		private System.Windows.Forms.ToolTip m_ttDlgPrint;

        /// <summary>
        /// Name: m_btnClose
        /// Button "2.3.2.2.27_Close_button".
        /// Tooltip text: (m_btnClose.ToolTip).
        /// </summary>
        private KaVo.DS.DigeXam.Controls.EXamButton m_btnClose;

        /// <summary>
        /// Name: m_btnPrintConfig
        /// Button "2.3.2.2.24_PrintConfig_button".
        /// Tooltip text: (m_btnPrintConfig.ToolTip).
        /// </summary>
        private KaVo.DS.DigeXam.Controls.EXamButton m_btnPrintConfig;

        /// <summary>
        /// Name: m_btnPrint
        /// Button "2.3.2.2.27_Print_button".
        /// Tooltip text: (m_btnPrint.ToolTip).
        /// </summary>
		private KaVo.DS.DigeXam.Controls.EXamButton m_btnPrint;

        /// <summary>
        /// Name: m_printPreview
        /// PrintPreviewControl "2.3.2.2.27_PrintPreview" to preview
        /// the print image list report.
        /// </summary>
        private System.Windows.Forms.PrintPreviewControl m_printPreview;

        /// <summary>
        /// Name: m_rdoGroupByPatient
        /// RadioButton "2.3.2.2.27_GroupByPatient" to select
        /// a print image list report sorted by patients.
        /// Tooltip text: (m_rdoGroupByPatient.ToolTip).
        /// </summary>
        private System.Windows.Forms.RadioButton m_rdoGroupByPatient;

        /// <summary>
        /// Name: m_rdoGroupByImageType
        /// RadioButton "2.3.2.2.27_GroupByImageType" to select
        /// a print image list report sorted by image types.
        /// Tooltip text: (m_rdoGroupByImageType.ToolTip).
        /// </summary>
        private System.Windows.Forms.RadioButton m_rdoGroupByImageType;

        /// <summary>
        /// Name: m_printDialog
        /// Printer dialog to set print options.
        /// </summary>
        private System.Windows.Forms.PrintDialog m_printDialog;
        /// <summary>
        /// Created in the constructor rather than by the designer. The preview, the printer dialog
        /// and the Print button all use this one document, so a page range set in one place applies
        /// to all three.
        /// </summary>
        private System.Drawing.Printing.PrintDocument printDocument;

        /// <summary>
        /// Name: _printFontTitle
        /// Font size for print image list report titles.
        /// </summary>
        private System.Drawing.Font _printFontTitle;

        /// <summary>
        /// Name: _printFontHeader
        /// Font size for print image list report header.
        /// </summary>
        private System.Drawing.Font _printFontHeader;

        /// <summary>
        /// Name: _printFontText
        /// Font size for print image list report details.
        /// </summary>
        private System.Drawing.Font _printFontText;

        /// <summary>
        /// Name: myImageList
        /// List of images to print.
        /// </summary>
        private System.Data.DataView myImageList;

        /// <summary>
        /// Name: _linePos
        /// Current line position in image list report (relative to page top). 
        /// </summary>
        private float _linePos;

        /// <summary>
        /// Name: _startPage
        /// Start page of image list report
        /// (s. PrinterSettings.FromPage).
        /// </summary>
        private int _startPage;

        /// <summary>
        /// Name: _pages
        /// Number of pages in image list report.
        /// </summary>
        private int _pages;

        /// <summary>
        /// Name: _currentPage
        /// Current page in image list report.
        /// </summary>
        private int _currentPage;

        /// <summary>
        /// Name: currentImageIndex
        /// Current index of myImageList list.
        /// </summary>
        private int currentImageIndex;

        /// <summary>
        /// Static Entry Point for LogBook application
        /// </summary>
        public BusinessLogic Bl
        {
            get
            {
                return BusinessLogic.Instance;
            }
        }

        /// <summary>
        /// The dialog constructor.
        /// </summary>
        public DlgPrint()
        {
            // InitializeComponent must run first, because the code below reads the radio button
            // state and the preview control.
            InitializeComponent();
            printDocument = new PrintDocument();

            if (!DesignMode)
            {
                // This is the same DataView object that BusinessLogic.Images returns, so setting
                // Sort here also changes the row order for every other user of that view.
                myImageList = Bl.Images;
                currentImageIndex = 0;

                // InitializeComponent sets m_rdoGroupByPatient.Checked to true, so the patient
                // sort is the starting order.
                if (m_rdoGroupByPatient.Checked)
                {
                    myImageList.Sort = "LastName, FirstName, BirthDate, CreationDate, Type ASC";
                }
                else
                {
                    myImageList.Sort = "Type, CreationDate ASC";
                }

                // The report fonts use the form's font family at 16, 11 and 9 points.
                _printFontTitle = new Font(Font.Name, 16, FontStyle.Bold);
                _printFontHeader = new Font(Font.Name, 11, FontStyle.Bold);
                _printFontText = new Font(Font.Name, 9);

                printDocument.PrinterSettings.MinimumPage = 1;
                printDocument.PrinterSettings.FromPage = 1;
                _startPage = 1;
                // A _currentPage of 0 makes the first PrintPage callback run the page-counting
                // pass.
                _currentPage = 0;

                printDocument.PrintPage +=
                    new System.Drawing.Printing.PrintPageEventHandler
                    (this.printDocument_PrintPage);

                // The preview renders by running the document's PrintPage handler, so assigning
                // the document triggers the layout code below.
                m_printPreview.Document = printDocument;
                AdjustZoom();
            }
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This Method contains code to initialize the form and child controls.
        /// Additionally you should not modify anything within this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgPrint));
            this.m_printPreview = new System.Windows.Forms.PrintPreviewControl();
            this.m_btnClose = new KaVo.DS.DigeXam.Controls.EXamButton();
            this.m_btnPrintConfig = new KaVo.DS.DigeXam.Controls.EXamButton();
            this.m_btnPrint = new KaVo.DS.DigeXam.Controls.EXamButton();
            this.m_rdoGroupByPatient = new System.Windows.Forms.RadioButton();
            this.m_rdoGroupByImageType = new System.Windows.Forms.RadioButton();
            this.m_printDialog = new System.Windows.Forms.PrintDialog();
            this.m_ttDlgPrint = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // m_printPreview
            // 
            resources.ApplyResources(this.m_printPreview, "m_printPreview");
            this.m_printPreview.AutoZoom = false;
            this.m_printPreview.Name = "m_printPreview";
            this.m_ttDlgPrint.SetToolTip(this.m_printPreview, resources.GetString("m_printPreview.ToolTip"));
            this.m_printPreview.Resize += new System.EventHandler(this.printPreview_SizeChanged);
            // 
            // m_btnClose
            // 
            resources.ApplyResources(this.m_btnClose, "m_btnClose");
            this.m_btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnClose.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.m_btnClose.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.m_btnClose.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("m_btnClose.ImageDisabled")));
            this.m_btnClose.ImagePressed = ((System.Drawing.Image)(resources.GetObject("m_btnClose.ImagePressed")));
            this.m_btnClose.Name = "m_btnClose";
            this.m_ttDlgPrint.SetToolTip(this.m_btnClose, resources.GetString("m_btnClose.ToolTip"));
            this.m_btnClose.Click += new System.EventHandler(this.m_btnClose_Click);
            // 
            // m_btnPrintConfig
            // 
            resources.ApplyResources(this.m_btnPrintConfig, "m_btnPrintConfig");
            this.m_btnPrintConfig.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.m_btnPrintConfig.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.m_btnPrintConfig.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("m_btnPrintConfig.ImageDisabled")));
            this.m_btnPrintConfig.ImagePressed = ((System.Drawing.Image)(resources.GetObject("m_btnPrintConfig.ImagePressed")));
            this.m_btnPrintConfig.Name = "m_btnPrintConfig";
            this.m_ttDlgPrint.SetToolTip(this.m_btnPrintConfig, resources.GetString("m_btnPrintConfig.ToolTip"));
            this.m_btnPrintConfig.Click += new System.EventHandler(this.m_btnPrintConfig_Click);
            // 
            // m_btnPrint
            // 
            resources.ApplyResources(this.m_btnPrint, "m_btnPrint");
            this.m_btnPrint.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnPrint.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.m_btnPrint.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.m_btnPrint.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("m_btnPrint.ImageDisabled")));
            this.m_btnPrint.ImagePressed = ((System.Drawing.Image)(resources.GetObject("m_btnPrint.ImagePressed")));
            this.m_btnPrint.Name = "m_btnPrint";
            this.m_ttDlgPrint.SetToolTip(this.m_btnPrint, resources.GetString("m_btnPrint.ToolTip"));
            this.m_btnPrint.Click += new System.EventHandler(this.m_btnPrint_Click);
            // 
            // m_rdoGroupByPatient
            // 
            resources.ApplyResources(this.m_rdoGroupByPatient, "m_rdoGroupByPatient");
            this.m_rdoGroupByPatient.Checked = true;
            this.m_rdoGroupByPatient.Name = "m_rdoGroupByPatient";
            this.m_rdoGroupByPatient.TabStop = true;
            this.m_ttDlgPrint.SetToolTip(this.m_rdoGroupByPatient, resources.GetString("m_rdoGroupByPatient.ToolTip"));
            this.m_rdoGroupByPatient.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // m_rdoGroupByImageType
            // 
            resources.ApplyResources(this.m_rdoGroupByImageType, "m_rdoGroupByImageType");
            this.m_rdoGroupByImageType.Name = "m_rdoGroupByImageType";
            this.m_ttDlgPrint.SetToolTip(this.m_rdoGroupByImageType, resources.GetString("m_rdoGroupByImageType.ToolTip"));
            this.m_rdoGroupByImageType.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // m_printDialog
            // 
            this.m_printDialog.AllowSelection = true;
            this.m_printDialog.AllowSomePages = true;
            // 
            // DlgPrint
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.m_btnClose);
            this.Controls.Add(this.m_rdoGroupByPatient);
            this.Controls.Add(this.m_printPreview);
            this.Controls.Add(this.m_btnPrintConfig);
            this.Controls.Add(this.m_btnPrint);
            this.Controls.Add(this.m_rdoGroupByImageType);
            this.Name = "DlgPrint";
            this.ShowInTaskbar = false;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.DlgPrint_Closing);
            this.ResumeLayout(false);

        }
        #endregion

        #region event methods

        /// <summary>
        /// Adjust print preview size after the preview size was changed.
        /// </summary>
        private void printPreview_SizeChanged(object sender, System.EventArgs e)
        {
            // Recomputes the zoom so the page width keeps filling the resized control.
            AdjustZoom();
        }

        /// <summary>
        /// Event method for the 'Close button click'.
        /// Closes the print report dialog.
        /// </summary>
        private void m_btnClose_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Event method for the 'Print config button click'.
        /// Opens the printers settings dialog.
        /// </summary>
        private void m_btnPrintConfig_Click(object sender, System.EventArgs e)
        {
            // Fills the dialog with the full range 1.._pages. _pages is 0 until a PrintPage pass
            // has counted the pages.
            m_printDialog.Document = printDocument;
            printDocument.PrinterSettings.FromPage = 1;
            printDocument.PrinterSettings.ToPage = _pages;

            m_printDialog.PrinterSettings = printDocument.PrinterSettings;
            if (m_printDialog.ShowDialog() == DialogResult.OK)
            {
                printDocument.PrinterSettings = m_printDialog.PrinterSettings;
                m_printPreview.Document = printDocument;

                AdjustZoom();

                // Caps ToPage at the page count and shows one preview row per selected page. For
                // example, with _pages 5 and a chosen range of 2..9, ToPage becomes 5 and Rows
                // becomes 4.
                printDocument.PrinterSettings.MaximumPage = _pages;
                _startPage = printDocument.PrinterSettings.FromPage;
                if (printDocument.PrinterSettings.ToPage > _pages)
                {
                    printDocument.PrinterSettings.ToPage = _pages;
                }
                m_printPreview.Rows = printDocument.PrinterSettings.ToPage - printDocument.PrinterSettings.FromPage + 1;
            }
        }


        /// <summary>
        /// Event method for the 'Print button click'.
        /// Starts printing.
        /// </summary>
        private void m_btnPrint_Click(object sender, System.EventArgs e)
        {
            try
            {
                _startPage = printDocument.PrinterSettings.FromPage;

                // Windows' default controller; Mono's preview leaves its preview controller here.
                printDocument.PrintController = new PrintControllerWithStatusDialog(new StandardPrintController());
                // Print runs the same PrintPage handler as the preview. Because the last preview
                // pass ended with _currentPage at 0, the print job recounts the pages first.
                printDocument.Print();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Logbook");
            }
        }


        /// <summary>
        /// Event method for the radio buttons set.
        /// </summary>
        private void radio_CheckedChanged(object sender, System.EventArgs e)
        {
            //reset printerSettings.ToPage to default
            printDocument.PrinterSettings.ToPage = 0;

            // ToPage was set to 0 above, which disables the ToPage cut-off in PrintPage, so the
            // next preview pass emits every page of the new grouping.
            if (m_rdoGroupByPatient.Checked)
            {
                myImageList.Sort = "LastName, FirstName, BirthDate, CreationDate, Type ASC";
            }
            else
            {
                myImageList.Sort = "Type, CreationDate ASC";
            }

            m_printPreview.InvalidatePreview();
        }


        /// <summary>
        /// Event method for the 'PrintPage event' of PrintDocument.
        /// Calls the pre-printing routines by modus
        /// (modus(true) <-> printing, modus(false) <-> re-printing).
        /// </summary>
        private void printDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // Counting pass on the first callback of a job: pages are laid out without drawing
            // until every image is used. The do-while makes _pages at least 1, even for an empty
            // list. For example, if each page takes 20 images, 45 images end passes at index 20,
            // 40 and 45, so _pages is 3.
            if (_currentPage == 0)
            {
                _pages = 0;
                currentImageIndex = 0;

                //pre-printing
                do
                {
                    _pages += 1;
                    LayOutPage(e, false);
                }
                while (currentImageIndex < myImageList.Count);

                //finish pre-printing
                printDocument.PrinterSettings.MaximumPage = _pages;
                // The preview shows one row per counted page.
                m_printPreview.Rows = _pages;
                if (printDocument.PrinterSettings.ToPage > _pages)
                {
                    printDocument.PrinterSettings.ToPage = _pages;
                }
                // Restarts at page 1 and image 0 so the real output repeats the same page breaks
                // as the count.
                _currentPage = 1;
                currentImageIndex = 0;
            }

            // Pages before FromPage are consumed here without drawing, so no blank pages are emitted.
            while (_currentPage < printDocument.PrinterSettings.FromPage &&
                currentImageIndex < myImageList.Count)
            {
                LayOutPage(e, false);
                _currentPage += 1;
            }

            //printing or re-printing
            LayOutPage(e, (_currentPage >= printDocument.PrinterSettings.FromPage));

            //check continuance
            if (currentImageIndex < myImageList.Count)
            {
                e.HasMorePages = true;
                _currentPage += 1;
            }
            else
            {
                e.HasMorePages = false;
                currentImageIndex = 0;
                _currentPage = 0;
            }

            // When ToPage is 0 there is no upper limit. For example, with ToPage 2, after page 2
            // is drawn _currentPage becomes 3, which stops the job and resets the counter for the
            // next one.
            if (printDocument.PrinterSettings.ToPage > 0 &&
                _currentPage > printDocument.PrinterSettings.ToPage)
            {
                e.HasMorePages = false;
                _currentPage = 0;
            }
        }


        /// <summary>
        /// Lays out the next page in the chosen grouping from the top; it is drawn only when
        /// Doprint is true, otherwise only currentImageIndex moves on.
        /// </summary>
        private void LayOutPage(PrintPageEventArgs e, bool Doprint)
        {
            // Every page starts at the top margin. _linePos is measured downward from
            // MarginBounds.Top.
            _linePos = 0;
            if (m_rdoGroupByPatient.Checked)
            {
                PrintByPatients(e, Doprint);
            }
            else
            {
                PrintByImageTypes(e, Doprint);
            }
        }


        /// <summary>
        /// Empty closing method.
        /// </summary>
        private void DlgPrint_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Adjust the zoom value of PrintPreviewControl to the size of it.
        /// </summary>
        private void AdjustZoom()
        {
            // Zoom is the control width divided by the page width, shrunk slightly. For example, a
            // width of 600 and a page bounds width of 850 give 600 / 850 × 0.98 ≈ 0.69.
            if (m_printPreview.Width > 0 &&
                printDocument.PrinterSettings.PrinterName != null)
            {
                m_printPreview.Zoom = (double)m_printPreview.Width /
                    printDocument.DefaultPageSettings.Bounds.Width
                    * 0.98;
            }
        }
        #endregion

        #region different print methods

        //several prints, e.g. page header, print value descriptions, print value etc.
        private void PrintByPatients(PrintPageEventArgs e, bool Doprint)
        {
            //page header 
            PrintReportHeader(Bl.LoadRes("Print.ListByPatients", "Image List grouped by Patient"), DateTime.Now, _currentPage, e, Doprint);

            // patientID is local to each page, so the first image on every page prints its patient
            // header again.
            string patientID = null;
            if (myImageList.Count > 0)
            {
                VxImage Img;

                // Rows are added until fewer than 100 units remain above the bottom of the margin
                // area, which leaves room for the signature block, or until the images run out.
                // For example, with a MarginBounds.Height of 900, no new image starts once
                // _linePos reaches 800.
                do
                {
                    // Reads the image at the shared index and advances it, so the next page
                    // continues where this one stopped.
                    Img = Bl.GetImage(myImageList[currentImageIndex++]);
                    if (patientID != Img.PatientID)
                    {
                        patientID = Img.PatientID;
                        DataView Patients = Bl.Patients;
                        string PatientName = "";
                        // Looks up the patient by ID, and if there are several rows, takes the one
                        // with the highest LastImageNumber. Missing names are shown with the
                        // localized "UNKNOWN" text.
                        Patients.RowFilter = String.Format("ID = '{0}'", patientID);
                        Patients.Sort = "LastImageNumber DESC";
                        if (Patients.Count > 0)
                        {
                            PatientName = Patients[0]["LastName"] == System.DBNull.Value ? Bl.LoadRes("Patient.LastNameUnknown", "UNKNOWN") : (string)Patients[0]["LastName"];
                            PatientName += Patients[0]["FirstName"] == System.DBNull.Value ? Bl.LoadRes("Patient.LastNameUnknown", "UNKNOWN") : ", " + (string)Patients[0]["FirstName"];
                        }
                        else
                        {
                            // When no patient row exists, the name comes from the image itself.
                            PatientName = Img.PatientLastName != null ? Img.PatientLastName : Bl.LoadRes("Patient.LastNameUnknown", "UNKNOWN");
                            PatientName += Img.PatientFirstName != null ? ", " + Img.PatientFirstName : "";
                        }
                        PrintHeader(PatientName, e, Doprint);
                    }
                    // Images of type Unassigned_Color or Unassigned_Unknown show only their type.
                    // Other images add the exposure values, and each value appears only when it is
                    // nonzero. For example, 60 kV, 7 mA and a time and dose of 0 print the type
                    // padded to 20 characters followed by "60 kV, 7 mA".
                    if (Img.ImageType != VxImageType.Unassigned_Color && Img.ImageType != VxImageType.Unassigned_Unknown)
                    {
                        PrintText(Img.ImageCaptureDate.ToString(),
                            string.Format("{0, -20}\t",
                                Img.ImageType.ToString()) +
                                (Img.ExposureVoltage != 0 ? Img.ExposureVoltage + " kV" : "") +
                                (Img.ExposureCurrent != 0 ? ", " + Img.ExposureCurrent + " mA" : "") +
                                (Img.ExposureTime != 0 ? ", " + Img.ExposureTime + " ms" : "") +
                                (Img.ExposureDose != 0 ? ", " + Img.ExposureDose + " mGy" : ""),
                            e, Doprint);
                    }
                    else
                    {
                        PrintText(Img.ImageCaptureDate.ToString(), string.Format("{0}", Img.ImageType.ToString()), e, Doprint);
                    }
                }
                while (_linePos + 100 < e.MarginBounds.Height && currentImageIndex < myImageList.Count);
            }

            //print signature
            PrintSignature(e, Doprint);
        }


        //several prints, e.g. page header, print value descriptions, print value etc.
        private void PrintByImageTypes(PrintPageEventArgs e, bool Doprint)
        {
            //page header 
            PrintReportHeader(Bl.LoadRes("Print.ListByImagetype", "Image List grouped by Image Type"), DateTime.Now, _currentPage, e, Doprint);

            // headerText starts as null, so the first image of each page prints an image-type
            // header whatever its type.
            VxImageType imageType = VxImageType.Unassigned_XRay;
            string headerText = null;
            if (myImageList.Count > 0)
            {
                VxImage Img;
                string PatientName;
                do
                {
                    Img = Bl.GetImage(myImageList[currentImageIndex++]);
                    // In this grouping the patient name always comes from the image's own fields,
                    // not from the Patients view.
                    PatientName = Img.PatientLastName != null ? Img.PatientLastName : Bl.LoadRes("Patient.LastNameUnknown", "UNKNOWN");
                    PatientName += Img.PatientFirstName != null ? ", " + Img.PatientFirstName : "";
                    if (imageType != Img.ImageType || headerText == null)
                    {
                        imageType = Img.ImageType;
                        headerText = Img.ImageType.ToString();
                        PrintHeader(headerText, e, Doprint);
                    }
                    // Same exposure rule as in the patient report, but the patient name is padded
                    // to 30 characters.
                    if (Img.ImageType != VxImageType.Unassigned_Color && Img.ImageType != VxImageType.Unassigned_Unknown)
                    {
                        PrintText(Img.ImageCaptureDate.ToString(),
                            string.Format("{0, -30}\t",
                                PatientName) +
                                (Img.ExposureVoltage != 0 ? Img.ExposureVoltage + " kV" : "") +
                                (Img.ExposureCurrent != 0 ? ", " + Img.ExposureCurrent + " mA" : "") +
                                (Img.ExposureTime != 0 ? ", " + Img.ExposureTime + " ms" : "") +
                                (Img.ExposureDose != 0 ? ", " + Img.ExposureDose + " mGy" : ""),
                            e, Doprint);
                    }
                    else
                    {
                        PrintText(Img.ImageCaptureDate.ToString(), string.Format("{0}", PatientName), e, Doprint);
                    }
                }
                while (_linePos + 100 < e.MarginBounds.Height && currentImageIndex < myImageList.Count);
            }

            //print signature
            PrintSignature(e, Doprint);
        }


        private void PrintReportHeader(String title, DateTime date, int page, PrintPageEventArgs e, bool Doprint)
        {
            PrintTitle(title, e, Doprint);
            // Prints "Page n of m" at the left and the short date at an indent of 575, then leaves
            // an extra gap of 24. m is the MaximumPage value set by the most recent counting pass.
            PrintText(string.Format("Page {0} of {1}", page, printDocument.PrinterSettings.MaximumPage),
                date.ToString("d"), 575, e, Doprint);
            _linePos += 24;
        }


        private void PrintSignature(PrintPageEventArgs e, bool Doprint)
        {
            // The signature rule is drawn 30 units above the margin bottom.
            if (Doprint)
            {
                e.Graphics.DrawLine(Pens.Black, e.MarginBounds.Left, e.MarginBounds.Bottom - 30,
                    e.MarginBounds.Right, e.MarginBounds.Bottom - 30);
            }
            // _linePos is set to the bottom row for each text, because PrintText advances it. The
            // current time is printed at the left and the application name at an indent of 475 on
            // that same row.
            _linePos = e.MarginBounds.Height - 24;
            PrintText(System.DateTime.Now.ToString(), "", 150, e, Doprint);
            _linePos = e.MarginBounds.Height - 24;
            PrintText("", "VixWin LogBook Application", 475, e, Doprint);
        }

        private void PrintTitle(string text, PrintPageEventArgs e, bool Doprint)
        {
            // The title is drawn 3 units below the current line, and _linePos then advances by the
            // font height plus 6.
            const float blank = 6;
            if (Doprint)
            {
                e.Graphics.DrawString(text, _printFontTitle, Brushes.Black,
                    e.MarginBounds.Left, e.MarginBounds.Top + _linePos + blank / 2);
            }
            _linePos += _printFontTitle.GetHeight(e.Graphics) + blank;
        }

        private void PrintHeader(string text, PrintPageEventArgs e, bool Doprint)
        {
            // Same spacing rule as PrintTitle, but using the header font.
            const float blank = 6;
            if (Doprint)
            {
                e.Graphics.DrawString(text, _printFontHeader, Brushes.Black,
                    e.MarginBounds.Left, e.MarginBounds.Top + _linePos + blank / 2);
            }
            _linePos += _printFontHeader.GetHeight(e.Graphics) + blank;
        }


        private void PrintText(string caption, string text, PrintPageEventArgs e, bool Doprint)
        {
            // The default text column is 200 units from the left margin.
            PrintText(caption, 0, text, 200, e, Doprint);
        }


        private void PrintText(string caption, string text, float indent, PrintPageEventArgs e, bool Doprint)
        {
            PrintText(caption, 0, text, indent, e, Doprint);
        }

        private void PrintText(string caption, float indentCaption, string text, float indentText, PrintPageEventArgs e, bool Doprint)
        {
            const float blank = 0;
            if (Doprint)
            {
                e.Graphics.DrawString(caption, _printFontText, Brushes.Black,
                    e.MarginBounds.Left + indentCaption, e.MarginBounds.Top + _linePos + blank / 2);
                e.Graphics.DrawString(text, _printFontText, Brushes.Black,
                    e.MarginBounds.Left + indentText, e.MarginBounds.Top + _linePos + blank / 2);
            }
            // _linePos advances by the line count of whichever of caption and text has more lines.
            // For example, a one-line caption with the text "a\nb" moves it down by two font
            // heights.
            string[] lines = text.Split('\n');
            string[] captions = caption.Split('\n');
            int maxLines = lines.Length > captions.Length ? lines.Length : captions.Length;
            _linePos += maxLines * _printFontText.GetHeight(e.Graphics) + blank;
        }
        #endregion  
    }
}
