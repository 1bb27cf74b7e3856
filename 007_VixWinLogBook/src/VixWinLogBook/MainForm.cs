/*
 * Main window of a logbook that lists x-ray image records held by the BusinessLogic singleton,
 * filters them, and shows patient and image details for the focused row. Main allows one running
 * instance through a named memory-mapped file. Load subscribes to the business-logic events and
 * calls Init. Bl_DataLoaded fills the patient and type checklists through FilterInit. After that,
 * each filter control rewrites one clause string, and FilterChange joins the non-empty clauses
 * with AND into Bl.ImageFilter; Bl_DataUpdated then refills the grid. The filterChanging flag
 * silences FilterChange during batch edits, and _PatientIDs and _TypeIDs run parallel to the two
 * checklists by index.
 */
using System;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Data;
using KaVo.DS.DigeXam.Controls.ActionBand;
using KaVo.DS.DigeXam.Controls.ContentPanel;
using KaVo.DS.DigeXam.Controls.ListView;
using KaVo.DS.DigeXam.Controls;
using KaVo.DS.DigeXam.Controls.CornerPanel;
using KaVo.DS.DigeXam.Controls.EventArgs;
using System.Collections.Generic;

namespace VixWinLogBook
{
	/// <summary>
	/// Description of MainForm.
	/// </summary>
	public class MainForm : Form
	{
		#region Controls

		private System.Windows.Forms.GroupBox grpPatients;
		private System.Windows.Forms.TextBox txtPatientLastnameFilter;
		/// <summary>
		/// Row i of this list belongs to the patient whose ID is _PatientIDs[i]. FilterInit fills
		/// both together, so their order must stay in step.
		/// </summary>
		private System.Windows.Forms.CheckedListBox listPatients;
		private System.Windows.Forms.TextBox txtPatientFirstnameFilter;
        /// <summary>
        /// Three-state box: Checked keeps pregnant patients, Unchecked keeps the others,
        /// Indeterminate applies no pregnancy clause.
        /// </summary>
        private System.Windows.Forms.CheckBox chkFilterPregnant;
		private KaVo.DS.DigeXam.Controls.EXamButton buttonFilterAll;
		private KaVo.DS.DigeXam.Controls.EXamButton buttonFilterNone;
        private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menuFilterListPatientsAll;
		private System.Windows.Forms.MenuItem menuFilterListPatientsNone;
		private System.Windows.Forms.ContextMenu menuFilterListPatients;
		private System.Windows.Forms.ContextMenu menuFilterListTypes;
		private System.Windows.Forms.MenuItem menuFilterListTypesAll;
		private System.Windows.Forms.MenuItem menuFilterListTypesNone;
		private System.Windows.Forms.ToolTip formToolTip;
		private System.Windows.Forms.GroupBox grpFilter;
		private KaVo.DS.DigeXam.Controls.EXamButton buttonFilterDateEarliest;
		private System.Windows.Forms.DateTimePicker periodUpper;
		private System.Windows.Forms.DateTimePicker periodLower;
		/// <summary>
		/// Row i of this list matches _TypeIDs[i]. listTypes_SelectedValueChanged turns the checked
		/// rows into Type values through that array.
		/// </summary>
		private System.Windows.Forms.CheckedListBox listTypes;
		private KaVo.DS.DigeXam.Controls.EXamButton buttonFilterDateLatest;
		private GroupBox grpPatient;
		private Label lblPatName;
		private Label lblPatBirthdate;
		private Label lblPatSex;
		private KaVo.DS.DigeXam.Controls.EXamButton buttonPrint;
		private CheckBox checkRealXRays;
		private Label m_lblSelectAll;
		private Label m_lblLastname;
		private Label m_lblSelectNone;
		private Label m_lblFirstname;
		private Label m_lblFrom;
		private Label m_lblTo;
		private Label lblError;
		private Label lblPleaseWait;
		private KaVo.DS.DigeXam.Controls.EXamButton buttonQuit;
		private KaVo.DS.DigeXam.Controls.EXamListView eXamList;
		private System.Windows.Forms.GroupBox grpImage;
		private System.Windows.Forms.Label lblImageVoltage;
		private System.Windows.Forms.Label lblImageCurrent;
		private System.Windows.Forms.Label lblImgTooth;
		private System.Windows.Forms.Label lblImageDuration;
		private System.Windows.Forms.Label m_lblKV;
		private System.Windows.Forms.Label m_lblMA;
		private System.Windows.Forms.Label m_lblMS;
		private System.Windows.Forms.Label lblImgCreation;
		private System.Windows.Forms.Label lblImgFilename;
		private System.Windows.Forms.Label m_lblTooth;
		private System.Windows.Forms.Label m_lblType;
		private System.Windows.Forms.Label lblImgType;
        private System.Windows.Forms.Label lblPatPregnant;
        private System.Windows.Forms.Label m_lblSelect;
		private System.Windows.Forms.Label lblStatusCount;
		private System.Windows.Forms.Label m_lblImageType;
		#endregion

		/// <summary>
		/// Holds the name text box last typed into. Bl_Ready gives it focus again, because
		/// ToggleControls(false) disables it while data is processed.
		/// </summary>
		private object _focusObject = null;
		/// <summary>
		/// Shared named region that tells whether another instance is running and carries the
		/// second instance's command line to the first.
		/// </summary>
		private MemMappedFile _MemMappedFile = null;

		/// <summary>
		/// The progress counter label is shown on the first Processing event only; later runs show
		/// just the wait label.
		/// </summary>
		private bool _firstTime = true;

		// Valid range for date selection
		private DateTime DATESELMIN = new DateTime(1753, 1, 1);
		/// <summary>
		/// These limits match the WinForms DateTimePicker range. AdjustPeriodDates clamps to them
		/// because a picker Value outside that range is rejected.
		/// </summary>
		private DateTime DATESELMAX = new DateTime(9998, 12, 31);

		// Filter
		private string filterPatient = "";
		/// <summary>
		/// With filterPatient, each string holds one clause of the image filter. An empty string
		/// adds no restriction, and FilterChange wraps each non-empty one in parentheses.
		/// </summary>
		private string filterCreationDate = "";
		private string filterType = "";
		private string filterPregnancy = "";
        private string filterRealXRay = "";

		/// <summary>
		/// Patient IDs in listPatients order, rebuilt by FilterInit. This stays null until the
		/// first load, and it keeps its old contents if a rebuild finds no patients.
		/// </summary>
		string[] _PatientIDs;
		/// <summary>
		/// Image type per listTypes row. Its values are cast to int to build Type= clauses.
		/// </summary>
		VxImageType[] _TypeIDs;

		/// <summary>
		/// While true, FilterChange returns without touching Bl.ImageFilter. Batch updates save the
		/// old value, set it, change several clauses, restore it and then call FilterChange once.
		/// </summary>
		bool filterChanging = false;

		/// <summary>
		/// Records whether the last bulk action was Select All (true) or Select None. Clearing both
		/// name boxes reapplies that state.
		/// </summary>
		bool lastSelectStateAll = true;

		#region Constructor

		/// <summary>
		/// The memory-mapped file is created before the controls, so Main can probe it for a
		/// running instance on a form that is never shown.
		/// </summary>
		public MainForm()
		{
			_MemMappedFile = new MemMappedFile();
			// A message from a second instance only brings this window to the front; the text it
			// carries is not read.
			_MemMappedFile.OnGotMessage += new MemMappedFile.GotMessage(MemMappedFile_OnGotMessage);
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Initialize Component

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.menuFilterListPatientsAll = new System.Windows.Forms.MenuItem();
			this.menuFilterListPatientsNone = new System.Windows.Forms.MenuItem();
			this.menuFilterListTypesAll = new System.Windows.Forms.MenuItem();
			this.menuFilterListTypesNone = new System.Windows.Forms.MenuItem();
            this.buttonFilterNone = new KaVo.DS.DigeXam.Controls.EXamButton();
            this.buttonFilterAll = new KaVo.DS.DigeXam.Controls.EXamButton();
            this.m_lblSelectAll = new System.Windows.Forms.Label();
			this.chkFilterPregnant = new System.Windows.Forms.CheckBox();
			this.m_lblLastname = new System.Windows.Forms.Label();
			this.txtPatientLastnameFilter = new System.Windows.Forms.TextBox();
			this.listPatients = new System.Windows.Forms.CheckedListBox();
			this.menuFilterListPatients = new System.Windows.Forms.ContextMenu();
			this.txtPatientFirstnameFilter = new System.Windows.Forms.TextBox();
            this.buttonPrint = new KaVo.DS.DigeXam.Controls.EXamButton();
			this.checkRealXRays = new System.Windows.Forms.CheckBox();
			this.buttonFilterDateEarliest = new KaVo.DS.DigeXam.Controls.EXamButton();
			this.periodUpper = new System.Windows.Forms.DateTimePicker();
			this.periodLower = new System.Windows.Forms.DateTimePicker();
			this.listTypes = new System.Windows.Forms.CheckedListBox();
			this.menuFilterListTypes = new System.Windows.Forms.ContextMenu();
			this.buttonFilterDateLatest = new KaVo.DS.DigeXam.Controls.EXamButton();
			this.grpPatient = new System.Windows.Forms.GroupBox();
			this.lblPatName = new System.Windows.Forms.Label();
			this.lblPatBirthdate = new System.Windows.Forms.Label();
			this.lblPatSex = new System.Windows.Forms.Label();
			this.m_lblSelectNone = new System.Windows.Forms.Label();
			this.grpPatients = new System.Windows.Forms.GroupBox();
			this.m_lblFirstname = new System.Windows.Forms.Label();
			this.grpFilter = new System.Windows.Forms.GroupBox();
			this.m_lblImageType = new System.Windows.Forms.Label();
			this.m_lblFrom = new System.Windows.Forms.Label();
			this.m_lblTo = new System.Windows.Forms.Label();
			this.formToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.buttonQuit = new KaVo.DS.DigeXam.Controls.EXamButton();
            this.eXamList = new KaVo.DS.DigeXam.Controls.EXamListView();
            this.grpImage = new System.Windows.Forms.GroupBox();
            this.lblImgType = new System.Windows.Forms.Label();
            this.lblImageVoltage = new System.Windows.Forms.Label();
            this.lblImageCurrent = new System.Windows.Forms.Label();
            this.lblImgTooth = new System.Windows.Forms.Label();
            this.lblImageDuration = new System.Windows.Forms.Label();
            this.m_lblKV = new System.Windows.Forms.Label();
            this.m_lblMA = new System.Windows.Forms.Label();
            this.m_lblMS = new System.Windows.Forms.Label();
            this.lblImgCreation = new System.Windows.Forms.Label();
            this.lblImgFilename = new System.Windows.Forms.Label();
            this.m_lblTooth = new System.Windows.Forms.Label();
            this.m_lblType = new System.Windows.Forms.Label();
            this.lblPatPregnant = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.lblPleaseWait = new System.Windows.Forms.Label();
            this.m_lblSelect = new System.Windows.Forms.Label();
            this.lblStatusCount = new System.Windows.Forms.Label();
            this.grpPatient.SuspendLayout();
            this.grpPatients.SuspendLayout();
            this.grpFilter.SuspendLayout();
            this.grpImage.SuspendLayout();
            this.SuspendLayout();
            resources.ApplyResources(this.menuFilterListPatientsAll, "menuFilterListPatientsAll");
            this.menuFilterListPatientsAll.Index = 0;
            this.menuFilterListPatientsAll.Click += new System.EventHandler(this.menuFilterListPatientsAll_Click);
            resources.ApplyResources(this.menuFilterListPatientsNone, "menuFilterListPatientsNone");
            this.menuFilterListPatientsNone.Index = 1;
            this.menuFilterListPatientsNone.Click += new System.EventHandler(this.menuFilterListPatientsNone_Click);
            resources.ApplyResources(this.menuFilterListTypesAll, "menuFilterListTypesAll");
            this.menuFilterListTypesAll.Index = 0;
            this.menuFilterListTypesAll.Click += new System.EventHandler(this.menuFilterListTypesAll_Click);
            resources.ApplyResources(this.menuFilterListTypesNone, "menuFilterListTypesNone");
            this.menuFilterListTypesNone.Index = 1;
            this.menuFilterListTypesNone.Click += new System.EventHandler(this.menuFilterListTypesNone_Click);
            resources.ApplyResources(this.buttonFilterNone, "buttonFilterNone");
            this.buttonFilterNone.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.buttonFilterNone.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.buttonFilterNone.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("buttonFilterNone.ImageDisabled")));
            this.buttonFilterNone.ImagePressed = ((System.Drawing.Image)(resources.GetObject("buttonFilterNone.ImagePressed")));
            this.buttonFilterNone.Name = "buttonFilterNone";
            this.formToolTip.SetToolTip(this.buttonFilterNone, resources.GetString("buttonFilterNone.ToolTip"));
            this.buttonFilterNone.Click += new System.EventHandler(this.buttonFilterNone_Click);
            resources.ApplyResources(this.buttonFilterAll, "buttonFilterAll");
            this.buttonFilterAll.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.buttonFilterAll.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.buttonFilterAll.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("buttonFilterAll.ImageDisabled")));
            this.buttonFilterAll.ImagePressed = ((System.Drawing.Image)(resources.GetObject("buttonFilterAll.ImagePressed")));
            this.buttonFilterAll.Name = "buttonFilterAll";
            this.formToolTip.SetToolTip(this.buttonFilterAll, resources.GetString("buttonFilterAll.ToolTip"));
            this.buttonFilterAll.Click += new System.EventHandler(this.buttonFilterAll_Click);
            resources.ApplyResources(this.m_lblSelectAll, "m_lblSelectAll");
            this.m_lblSelectAll.Name = "m_lblSelectAll";
            this.formToolTip.SetToolTip(this.m_lblSelectAll, resources.GetString("m_lblSelectAll.ToolTip"));
            resources.ApplyResources(this.chkFilterPregnant, "chkFilterPregnant");
            this.chkFilterPregnant.Checked = true;
            this.chkFilterPregnant.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this.chkFilterPregnant.Name = "chkFilterPregnant";
            this.chkFilterPregnant.ThreeState = true;
            this.formToolTip.SetToolTip(this.chkFilterPregnant, resources.GetString("chkFilterPregnant.ToolTip"));
            this.chkFilterPregnant.CheckStateChanged += new System.EventHandler(this.chkFilterPregnant_CheckStateChanged);
            resources.ApplyResources(this.m_lblLastname, "m_lblLastname");
            this.m_lblLastname.Name = "m_lblLastname";
            this.formToolTip.SetToolTip(this.m_lblLastname, resources.GetString("m_lblLastname.ToolTip"));
            resources.ApplyResources(this.txtPatientLastnameFilter, "txtPatientLastnameFilter");
            this.txtPatientLastnameFilter.Name = "txtPatientLastnameFilter";
            this.formToolTip.SetToolTip(this.txtPatientLastnameFilter, resources.GetString("txtPatientLastnameFilter.ToolTip"));
            this.txtPatientLastnameFilter.TextChanged += new System.EventHandler(this.txtPatientFilter_TextChanged);
            resources.ApplyResources(this.listPatients, "listPatients");
            this.listPatients.CheckOnClick = true;
            this.listPatients.ContextMenu = this.menuFilterListPatients;
            this.listPatients.Name = "listPatients";
            this.formToolTip.SetToolTip(this.listPatients, resources.GetString("listPatients.ToolTip"));
            this.listPatients.SelectedIndexChanged += new System.EventHandler(this.listPatients_SelectedIndexChanged);
            this.listPatients.SelectedValueChanged += new System.EventHandler(this.listPatients_SelectedValueChanged);
            this.menuFilterListPatients.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFilterListPatientsAll,
            this.menuFilterListPatientsNone});
            resources.ApplyResources(this.menuFilterListPatients, "menuFilterListPatients");
            resources.ApplyResources(this.txtPatientFirstnameFilter, "txtPatientFirstnameFilter");
            this.txtPatientFirstnameFilter.Name = "txtPatientFirstnameFilter";
            this.formToolTip.SetToolTip(this.txtPatientFirstnameFilter, resources.GetString("txtPatientFirstnameFilter.ToolTip"));
            this.txtPatientFirstnameFilter.TextChanged += new System.EventHandler(this.txtPatientFilter_TextChanged);
            resources.ApplyResources(this.buttonPrint, "buttonPrint");
            this.buttonPrint.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.buttonPrint.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.buttonPrint.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("buttonPrint.ImageDisabled")));
            this.buttonPrint.ImagePressed = ((System.Drawing.Image)(resources.GetObject("buttonPrint.ImagePressed")));
            this.buttonPrint.Name = "buttonPrint";
            this.formToolTip.SetToolTip(this.buttonPrint, resources.GetString("buttonPrint.ToolTip"));
            this.buttonPrint.Click += new System.EventHandler(this.buttonPrint_Click);
            resources.ApplyResources(this.checkRealXRays, "checkRealXRays");
            this.checkRealXRays.Checked = true;
            this.checkRealXRays.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkRealXRays.Name = "checkRealXRays";
            this.formToolTip.SetToolTip(this.checkRealXRays, resources.GetString("checkRealXRays.ToolTip"));
            this.checkRealXRays.CheckedChanged += new System.EventHandler(this.checkRealXRays_CheckedChanged);
            resources.ApplyResources(this.buttonFilterDateEarliest, "buttonFilterDateEarliest");
            this.buttonFilterDateEarliest.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.buttonFilterDateEarliest.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.buttonFilterDateEarliest.Name = "buttonFilterDateEarliest";
            this.formToolTip.SetToolTip(this.buttonFilterDateEarliest, resources.GetString("buttonFilterDateEarliest.ToolTip"));
            this.buttonFilterDateEarliest.Click += new System.EventHandler(this.buttonFilterDateEarliest_Click);
            resources.ApplyResources(this.periodUpper, "periodUpper");
            this.periodUpper.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.periodUpper.Name = "periodUpper";
            this.formToolTip.SetToolTip(this.periodUpper, resources.GetString("periodUpper.ToolTip"));
            this.periodUpper.CloseUp += new System.EventHandler(this.period_CloseUp);
            this.periodUpper.Validating += new System.ComponentModel.CancelEventHandler(this.period_Validating);
            this.periodUpper.Enabled = false;
            resources.ApplyResources(this.periodLower, "periodLower");
            this.periodLower.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.periodLower.Name = "periodLower";
            this.formToolTip.SetToolTip(this.periodLower, resources.GetString("periodLower.ToolTip"));
            this.periodLower.CloseUp += new System.EventHandler(this.period_CloseUp);
            this.periodLower.Validating += new System.ComponentModel.CancelEventHandler(this.period_Validating);
            this.periodLower.Enabled = false;
            resources.ApplyResources(this.listTypes, "listTypes");
            this.listTypes.CheckOnClick = true;
            this.listTypes.ContextMenu = this.menuFilterListTypes;
            this.listTypes.Name = "listTypes";
            this.formToolTip.SetToolTip(this.listTypes, resources.GetString("listTypes.ToolTip"));
            this.listTypes.SelectedValueChanged += new System.EventHandler(this.listTypes_SelectedValueChanged);
            this.menuFilterListTypes.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFilterListTypesAll,
            this.menuFilterListTypesNone});
            resources.ApplyResources(this.menuFilterListTypes, "menuFilterListTypes");
            resources.ApplyResources(this.buttonFilterDateLatest, "buttonFilterDateLatest");
            this.buttonFilterDateLatest.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.buttonFilterDateLatest.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.buttonFilterDateLatest.Name = "buttonFilterDateLatest";
            this.formToolTip.SetToolTip(this.buttonFilterDateLatest, resources.GetString("buttonFilterDateLatest.ToolTip"));
            this.buttonFilterDateLatest.Click += new System.EventHandler(this.buttonFilterDateLatest_Click);
            resources.ApplyResources(this.grpPatient, "grpPatient");
            this.grpPatient.Controls.Add(this.lblPatName);
            this.grpPatient.Controls.Add(this.lblPatBirthdate);
            this.grpPatient.Controls.Add(this.lblPatSex);
            this.grpPatient.Name = "grpPatient";
            this.grpPatient.TabStop = false;
            this.formToolTip.SetToolTip(this.grpPatient, resources.GetString("grpPatient.ToolTip"));
            resources.ApplyResources(this.lblPatName, "lblPatName");
            this.lblPatName.Name = "lblPatName";
            this.formToolTip.SetToolTip(this.lblPatName, resources.GetString("lblPatName.ToolTip"));
            resources.ApplyResources(this.lblPatBirthdate, "lblPatBirthdate");
            this.lblPatBirthdate.Name = "lblPatBirthdate";
            this.formToolTip.SetToolTip(this.lblPatBirthdate, resources.GetString("lblPatBirthdate.ToolTip"));
            resources.ApplyResources(this.lblPatSex, "lblPatSex");
            this.lblPatSex.Name = "lblPatSex";
            this.formToolTip.SetToolTip(this.lblPatSex, resources.GetString("lblPatSex.ToolTip"));
            resources.ApplyResources(this.m_lblSelectNone, "m_lblSelectNone");
            this.m_lblSelectNone.Name = "m_lblSelectNone";
            this.formToolTip.SetToolTip(this.m_lblSelectNone, resources.GetString("m_lblSelectNone.ToolTip"));
            resources.ApplyResources(this.grpPatients, "grpPatients");
            this.grpPatients.Controls.Add(this.m_lblLastname);
            this.grpPatients.Controls.Add(this.txtPatientLastnameFilter);
            this.grpPatients.Controls.Add(this.listPatients);
            this.grpPatients.Controls.Add(this.m_lblFirstname);
            this.grpPatients.Controls.Add(this.txtPatientFirstnameFilter);
            this.grpPatients.Name = "grpPatients";
            this.grpPatients.TabStop = false;
            this.formToolTip.SetToolTip(this.grpPatients, resources.GetString("grpPatients.ToolTip"));
            resources.ApplyResources(this.m_lblFirstname, "m_lblFirstname");
            this.m_lblFirstname.Name = "m_lblFirstname";
            this.formToolTip.SetToolTip(this.m_lblFirstname, resources.GetString("m_lblFirstname.ToolTip"));
            resources.ApplyResources(this.grpFilter, "grpFilter");
            this.grpFilter.Controls.Add(this.m_lblImageType);
            this.grpFilter.Controls.Add(this.checkRealXRays);
            this.grpFilter.Controls.Add(this.buttonFilterDateEarliest);
            this.grpFilter.Controls.Add(this.periodUpper);
            this.grpFilter.Controls.Add(this.periodLower);
            this.grpFilter.Controls.Add(this.m_lblFrom);
            this.grpFilter.Controls.Add(this.listTypes);
            this.grpFilter.Controls.Add(this.buttonFilterDateLatest);
            this.grpFilter.Controls.Add(this.m_lblTo);
            this.grpFilter.Controls.Add(this.chkFilterPregnant);
            this.grpFilter.Name = "grpFilter";
            this.grpFilter.TabStop = false;
            this.formToolTip.SetToolTip(this.grpFilter, resources.GetString("grpFilter.ToolTip"));
            this.grpFilter.Enter += new System.EventHandler(this.grpFilter_Enter);
            resources.ApplyResources(this.m_lblImageType, "m_lblImageType");
            this.m_lblImageType.Name = "m_lblImageType";
            this.formToolTip.SetToolTip(this.m_lblImageType, resources.GetString("m_lblImageType.ToolTip"));
            resources.ApplyResources(this.m_lblFrom, "m_lblFrom");
            this.m_lblFrom.Name = "m_lblFrom";
            this.formToolTip.SetToolTip(this.m_lblFrom, resources.GetString("m_lblFrom.ToolTip"));
            this.m_lblFrom.Click += new System.EventHandler(this.buttonFilterDateEarliest_Click);
            resources.ApplyResources(this.m_lblTo, "m_lblTo");
            this.m_lblTo.Name = "m_lblTo";
            this.formToolTip.SetToolTip(this.m_lblTo, resources.GetString("m_lblTo.ToolTip"));
            this.m_lblTo.Click += new System.EventHandler(this.buttonFilterDateLatest_Click);
            resources.ApplyResources(this.buttonQuit, "buttonQuit");
            this.buttonQuit.FocusBottomRightDistance = new System.Drawing.Point(11, 11);
            this.buttonQuit.FocusTopLeftDistance = new System.Drawing.Point(4, 4);
            this.buttonQuit.ImageDisabled = ((System.Drawing.Image)(resources.GetObject("buttonQuit.ImageDisabled")));
            this.buttonQuit.ImagePressed = ((System.Drawing.Image)(resources.GetObject("buttonQuit.ImagePressed")));
            this.buttonQuit.Name = "buttonQuit";
            this.formToolTip.SetToolTip(this.buttonQuit, resources.GetString("buttonQuit.ToolTip"));
            this.buttonQuit.Click += new System.EventHandler(this.buttonQuit_Click);
            resources.ApplyResources(this.eXamList, "eXamList");
            this.eXamList.AllowColumnResize = true;
            this.eXamList.AllowMultiselect = false;
            this.eXamList.AlternateBackground = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(228)))), ((int)(((byte)(214)))));
            this.eXamList.AlternatingColors = true;
            this.eXamList.AutoHeight = true;
            this.eXamList.AutoSort = true;
            this.eXamList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(239)))), ((int)(((byte)(233)))));
            this.eXamList.BorderPadding = 0;
            this.eXamList.FocusedItem = null;
            this.eXamList.ForeColor = System.Drawing.Color.Black;
            this.eXamList.FullRowSelect = true;
            this.eXamList.HeaderColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(204)))), ((int)(((byte)(186)))));
            this.eXamList.HeaderHeight = 20;
            this.eXamList.HeaderVisible = true;
            this.eXamList.HeaderWordWrap = false;
            this.eXamList.HotColumnIndex = -1;
            this.eXamList.HotItemIndex = -1;
            this.eXamList.HotTracking = false;
            this.eXamList.HotTrackingColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(228)))), ((int)(((byte)(214)))));
            this.eXamList.ItemHeight = 18;
            this.eXamList.ItemWordWrap = false;
            this.eXamList.MaxHeight = 0;
            this.eXamList.Name = "eXamList";
            this.eXamList.SelectedTextColor = System.Drawing.Color.Black;
            this.eXamList.SelectionColor = System.Drawing.Color.FromArgb(((int)(((byte)(184)))), ((int)(((byte)(202)))), ((int)(((byte)(221)))));
            this.eXamList.ShowBorder = false;
            this.eXamList.ShowFocusRect = true;
            this.eXamList.SortedColumnColor = System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(228)))), ((int)(((byte)(214)))));
            this.eXamList.SortIndex = 0;
            this.eXamList.TabStop = false;
            this.eXamList.Tag = "VixWin LogBook";
            this.eXamList.TitleColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(188)))), ((int)(((byte)(166)))));
            this.eXamList.TitleHeight = 20;
            this.eXamList.TitleVisible = true;
            this.formToolTip.SetToolTip(this.eXamList, resources.GetString("eXamList.ToolTip"));
            this.eXamList.ItemChangedEvent += new KaVo.DS.DigeXam.Controls.EventArgs.ChangedEventHandler(this.eXamList_ItemChangedEvent);
            resources.ApplyResources(this.grpImage, "grpImage");
            this.grpImage.Controls.Add(this.lblImgType);
            this.grpImage.Controls.Add(this.lblImageVoltage);
            this.grpImage.Controls.Add(this.lblImageCurrent);
            this.grpImage.Controls.Add(this.lblImgTooth);
            this.grpImage.Controls.Add(this.lblImageDuration);
            this.grpImage.Controls.Add(this.m_lblKV);
            this.grpImage.Controls.Add(this.m_lblMA);
            this.grpImage.Controls.Add(this.m_lblMS);
            this.grpImage.Controls.Add(this.lblImgCreation);
            this.grpImage.Controls.Add(this.lblImgFilename);
            this.grpImage.Controls.Add(this.m_lblTooth);
            this.grpImage.Controls.Add(this.m_lblType);
            this.grpImage.Controls.Add(this.lblPatPregnant);
            this.grpImage.Name = "grpImage";
            this.grpImage.TabStop = false;
            this.formToolTip.SetToolTip(this.grpImage, resources.GetString("grpImage.ToolTip"));
            resources.ApplyResources(this.lblImgType, "lblImgType");
            this.lblImgType.Name = "lblImgType";
            this.formToolTip.SetToolTip(this.lblImgType, resources.GetString("lblImgType.ToolTip"));
            resources.ApplyResources(this.lblImageVoltage, "lblImageVoltage");
            this.lblImageVoltage.Name = "lblImageVoltage";
            this.formToolTip.SetToolTip(this.lblImageVoltage, resources.GetString("lblImageVoltage.ToolTip"));
            resources.ApplyResources(this.lblImageCurrent, "lblImageCurrent");
            this.lblImageCurrent.Name = "lblImageCurrent";
            this.formToolTip.SetToolTip(this.lblImageCurrent, resources.GetString("lblImageCurrent.ToolTip"));
            resources.ApplyResources(this.lblImgTooth, "lblImgTooth");
            this.lblImgTooth.Name = "lblImgTooth";
            this.formToolTip.SetToolTip(this.lblImgTooth, resources.GetString("lblImgTooth.ToolTip"));
            resources.ApplyResources(this.lblImageDuration, "lblImageDuration");
            this.lblImageDuration.Name = "lblImageDuration";
            this.formToolTip.SetToolTip(this.lblImageDuration, resources.GetString("lblImageDuration.ToolTip"));
            resources.ApplyResources(this.m_lblKV, "m_lblKV");
            this.m_lblKV.Name = "m_lblKV";
            this.formToolTip.SetToolTip(this.m_lblKV, resources.GetString("m_lblKV.ToolTip"));
            resources.ApplyResources(this.m_lblMA, "m_lblMA");
            this.m_lblMA.Name = "m_lblMA";
            this.formToolTip.SetToolTip(this.m_lblMA, resources.GetString("m_lblMA.ToolTip"));
            resources.ApplyResources(this.m_lblMS, "m_lblMS");
            this.m_lblMS.Name = "m_lblMS";
            this.formToolTip.SetToolTip(this.m_lblMS, resources.GetString("m_lblMS.ToolTip"));
            resources.ApplyResources(this.lblImgCreation, "lblImgCreation");
            this.lblImgCreation.Name = "lblImgCreation";
            this.formToolTip.SetToolTip(this.lblImgCreation, resources.GetString("lblImgCreation.ToolTip"));
            resources.ApplyResources(this.lblImgFilename, "lblImgFilename");
            this.lblImgFilename.Name = "lblImgFilename";
            this.formToolTip.SetToolTip(this.lblImgFilename, resources.GetString("lblImgFilename.ToolTip"));
            resources.ApplyResources(this.m_lblTooth, "m_lblTooth");
            this.m_lblTooth.Name = "m_lblTooth";
            this.formToolTip.SetToolTip(this.m_lblTooth, resources.GetString("m_lblTooth.ToolTip"));
            resources.ApplyResources(this.m_lblType, "m_lblType");
            this.m_lblType.Name = "m_lblType";
            this.formToolTip.SetToolTip(this.m_lblType, resources.GetString("m_lblType.ToolTip"));
            resources.ApplyResources(this.lblPatPregnant, "lblPatPregnant");
            this.lblPatPregnant.Name = "lblPatPregnant";
            this.formToolTip.SetToolTip(this.lblPatPregnant, resources.GetString("lblPatPregnant.ToolTip"));
            resources.ApplyResources(this.lblError, "lblError");
            this.lblError.BackColor = System.Drawing.Color.Tomato;
            this.lblError.Name = "lblError";
            this.formToolTip.SetToolTip(this.lblError, resources.GetString("lblError.ToolTip"));
            resources.ApplyResources(this.lblPleaseWait, "lblPleaseWait");
            this.lblPleaseWait.BackColor = System.Drawing.Color.DarkSeaGreen;
            this.lblPleaseWait.Name = "lblPleaseWait";
            this.formToolTip.SetToolTip(this.lblPleaseWait, resources.GetString("lblPleaseWait.ToolTip"));
            this.lblPleaseWait.Click += new System.EventHandler(this.lblPleaseWait_Click);
            resources.ApplyResources(this.m_lblSelect, "m_lblSelect");
            this.m_lblSelect.Name = "m_lblSelect";
            this.formToolTip.SetToolTip(this.m_lblSelect, resources.GetString("m_lblSelect.ToolTip"));
            resources.ApplyResources(this.lblStatusCount, "lblStatusCount");
            this.lblStatusCount.BackColor = System.Drawing.Color.DarkSeaGreen;
            this.lblStatusCount.Name = "lblStatusCount";
            this.formToolTip.SetToolTip(this.lblStatusCount, resources.GetString("lblStatusCount.ToolTip"));
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonFilterNone);
            this.Controls.Add(this.m_lblSelectNone);
            this.Controls.Add(this.buttonFilterAll);
            this.Controls.Add(this.m_lblSelectAll);
            this.Controls.Add(this.lblStatusCount);
            this.Controls.Add(this.lblPleaseWait);
            this.Controls.Add(this.buttonQuit);
            this.Controls.Add(this.buttonPrint);
            this.Controls.Add(this.grpImage);
            this.Controls.Add(this.grpPatients);
            this.Controls.Add(this.grpPatient);
            this.Controls.Add(this.grpFilter);
            this.Controls.Add(this.m_lblSelect);
            this.Controls.Add(this.lblError);
            this.Controls.Add(this.eXamList);
            this.Name = "MainForm";
            this.formToolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.grpPatient.ResumeLayout(false);
            this.grpPatients.ResumeLayout(false);
            this.grpPatients.PerformLayout();
            this.grpFilter.ResumeLayout(false);
            this.grpImage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

		#endregion

		#region Main - Program entry point

		/// <summary>
		/// The main entry point for the application - note: this is the only 'main' for LogBook
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Main sets the UI culture from VixWin.Language before the form is built, so localized
			// resources load in that language.
			if (VixWin.IsVixWinPlatinumInstalled) {
				if (VixWin.Language != null) {
					Application.CurrentCulture = VixWin.Language;
					Thread.CurrentThread.CurrentUICulture = Application.CurrentCulture;

					// Is an instance of the application already running?
					MainForm myForm = new MainForm();
					// The first instance creates the shared region and runs the form. A later
					// instance opens the region, sends its arguments, closes it and exits without
					// ever showing its form.
					if (!myForm.IsApplicationRunning()) {
						// Create connection to pass control state commands
						myForm.CreateSelfConnection();
						Application.Run(myForm);
					} else {
						// Open connection
						myForm.OpenSelfConnection();

						// Detect the command line parameters
						string[] cmdLineParam = Environment.GetCommandLineArgs();
						// Element 0 of the argument array is the program path, so joining starts
						// at 1. For example, ["logbook.exe","-p","42"] becomes "-p 42".
						string sCmdLine = string.Empty;
						for (int i = 1; i < cmdLineParam.Length; i++)
                        {
							if (sCmdLine.Length > 0) {
								sCmdLine += " ";
							}
							sCmdLine += cmdLineParam[i];
						}

						// Bring App to Front if it's already running
						myForm.SendSelfConnection(sCmdLine);

						// Close old connection
						myForm.CloseSelfConnection();
					}
				} else {
					// Show pop-up message box if VixWin Installation not detected
					// (Message box used because VixWin transident window will still be visible if attempting to show an error in the application envrironment)
					MessageBox.Show(BusinessLogic.Instance.LoadRes("Warning.InstallVixWin", "VixWin must be installed for the Logbook to run.  Please install VixWin before running the Logbook."));
				}
			} else {
				MessageBox.Show(BusinessLogic.Instance.LoadRes("Warning.InstallVixWin", "VixWin must be installed for the Logbook to run.  Please install VixWin before running the Logbook."));
			}
		}

		#endregion

		/// <summary>
		/// Shortcut to the single BusinessLogic instance, which owns the image data, the patient
		/// and type views and the active filter.
		/// </summary>
		public BusinessLogic Bl
		{
			get
			{
				return BusinessLogic.Instance;
			}
		}

		#region Thread safe control interaction
		/// <summary>
		/// Each wrapper in this region checks InvokeRequired and, if needed, calls itself again
		/// through the synchronous Invoke on the UI thread. A background caller waits until the
		/// control has been updated.
		/// </summary>
		delegate void ClearListPatientsHandler();
		private void ClearListPatients()
		{
			if (listPatients.InvokeRequired) {
				Invoke(new ClearListPatientsHandler(ClearListPatients));
			} else {
				listPatients.Items.Clear();
			}
		}
		delegate void ClearListTypesHandler();
		private void ClearListTypes()
		{
			if (listTypes.InvokeRequired) {
				Invoke(new ClearListTypesHandler(ClearListTypes));
			} else {
				listTypes.Items.Clear();
			}
		}

		delegate void SetPatientNameLabelTextHandler(string text);
		private void SetPatientNameLabelText(string text)
		{
			if (lblPatName.InvokeRequired) {
				Invoke(new SetPatientNameLabelTextHandler(SetPatientNameLabelText), new object[] { text });
			} else {
				lblPatName.Text = text;
			}
		}

		delegate void SetPatientPregnantLabelTextHandler(string text);
		private void SetPatientPregnantLabelText(string text)
		{
			if (lblPatPregnant.InvokeRequired) {
				Invoke(new SetPatientPregnantLabelTextHandler(SetPatientPregnantLabelText), new object[] { text });
			} else {
				lblPatPregnant.Text = text;
			}
		}

		delegate void SetPatientPregnantLabelVisibleHandler(bool value);
		private void SetPatientPregnantLabelVisible(bool value)
		{
			if (lblPatPregnant.InvokeRequired) {
				Invoke(new SetPatientPregnantLabelVisibleHandler(SetPatientPregnantLabelVisible), new object[] { value });
			} else {
				lblPatPregnant.Visible = value;
			}
		}

		delegate void SetPatientGenderLabelTextHandler(string text);
		private void SetPatientGenderLabelText(string text)
		{
			if (lblPatSex.InvokeRequired) {
				Invoke(new SetPatientGenderLabelTextHandler(SetPatientGenderLabelText), new object[] { text });
			} else {
				lblPatSex.Text = text;
			}
		}

		delegate void SetPatientGenderLabelVisibleHandler(bool value);
		private void SetPatientGenderLabelVisible(bool value)
		{
			if (lblPatSex.InvokeRequired) {
				Invoke(new SetPatientGenderLabelVisibleHandler(SetPatientGenderLabelVisible), new object[] { value });
			} else {
				lblPatSex.Visible = value;
			}
		}

		delegate void SetPatientBirthdateLabelHandler(string text);
		private void SetPatientBirthdateLabelText(string text)
		{
			if (lblPatBirthdate.InvokeRequired) {
				Invoke(new SetPatientBirthdateLabelHandler(SetPatientBirthdateLabelText), new object[] { text });
			} else {
				lblPatBirthdate.Text = text;
			}
		}

		delegate int GetListPatientSelectedIndexHandler();
		private int GetListPatientSelectedIndex()
		{
			if (listPatients.InvokeRequired) {
				// Invoke returns the delegate's result as object, so it is unboxed back to int
				// here.
				return (int)Invoke(new GetListPatientSelectedIndexHandler(GetListPatientSelectedIndex));
			} else {
				return listPatients.SelectedIndex;
			}
		}
		delegate void SetListPatientSelectedIndexHandler(int value);
		private void SetListPatientSelectedIndex(int value)
		{
			if (listPatients.InvokeRequired) {
				Invoke(new SetListPatientSelectedIndexHandler(SetListPatientSelectedIndex), new object[] { value });
			} else {
				listPatients.SelectedIndex = value;
			}
		}


		delegate void SetPeriodLowerHandler(DateTime date);
		private void SetPeriodLower(DateTime date)
		{
			if (periodLower.InvokeRequired) {
				Invoke(new SetPeriodLowerHandler(SetPeriodLower), new object[] { date });
			} else {
				periodLower.Value = date;
			}
		}
		delegate void SetPeriodUpperHandler(DateTime date);
		private void SetPeriodUpper(DateTime date)
		{
			if (periodUpper.InvokeRequired) {
				Invoke(new SetPeriodUpperHandler(SetPeriodUpper), new object[] { date });
			} else {
				periodUpper.Value = date;
			}
		}

		delegate int AddListPatientHandler(string name, bool isChecked);
		private int AddListPatient(string name, bool isChecked)
		{
			if (listPatients.InvokeRequired) {
				return (int)Invoke(new AddListPatientHandler(AddListPatient), new object[] { name, isChecked });
			} else {
				// Items.Add returns the new row's index. FilterInit uses that index as the slot in
				// the parallel ID array.
				return listPatients.Items.Add(name, isChecked);
			}
		}

		delegate int AddListTypeHandler(string type, bool isChecked);
		private int AddListType(string type, bool isChecked)
		{
			if (listTypes.InvokeRequired) {
				return (int)Invoke(new AddListTypeHandler(AddListType), new object[] { type, isChecked });
			} else {
				return listTypes.Items.Add(type, isChecked);
			}
		}

		delegate EXamItem AddExamListHandler(string item);
		private EXamItem AddExamListItem(string item)
		{
			if (eXamList.InvokeRequired) {
				return (EXamItem)Invoke(new AddExamListHandler(AddExamListItem), new object[] { item });
			} else {
				// The new item is returned so that the caller can fill its sub-items.
				return eXamList.Items.Add(item);
			}
		}

		delegate void ChangeExamListSubItemTextHandler(EXamItem item, int pos, string value);
		private void ChangeExamListSubItemText(EXamItem item, int pos, string value)
		{
			if (eXamList.InvokeRequired) {
				Invoke(new ChangeExamListSubItemTextHandler(ChangeExamListSubItemText), new object[] { item, pos, value });
			} else {
				item.SubItems[pos].Text = value;
			}
		}

		delegate void SetPleaseWaitTextHandler(string text);
		private void SetPleaseWaitText(string text)
		{
			// Writes the progress counter into lblStatusCount, not into the wait label.
			if (lblStatusCount.InvokeRequired) {
				Invoke(new SetPleaseWaitTextHandler(SetPleaseWaitText), new object[] { text });
			} else {
				lblStatusCount.Text = text;
			}
		}
		#endregion

		#region Business logic events

		delegate void InvokeFunctionHandler();
		delegate void InvokeErrorFunctionHandler(VxErrorEventArgs e);
		/// <summary>
		/// Raised when the business logic starts work. It disables the filter controls and the
		/// grid, shows the wait banner, hides any old error and forces a repaint.
		/// </summary>
		private void Bl_Processing()
		{
			if (this.InvokeRequired) {
				Invoke(new InvokeFunctionHandler(Bl_Processing));
			} else {
				ToggleControls(false);
				lblPleaseWait.Visible = true;
				// Only the first processing run, the initial load, shows the "count/total" counter
				// that StatusUpdate fills in.
				if (_firstTime) {
					lblStatusCount.Visible = true;
					_firstTime = false;
				}
				lblError.Visible = false;
				Refresh();
			}
		}

		/// <summary>
		/// The date pickers start disabled and ToggleControls leaves them alone, so they are
		/// enabled here once data is available.
		/// </summary>
		private void Bl_Ready()
		{
			if (this.InvokeRequired) {
				Invoke(new InvokeFunctionHandler(Bl_Ready));
			} else {
				periodLower.Enabled = true;
				periodUpper.Enabled = true;
				ToggleControls(true);
				// Gives focus back to the name box the user was typing in when processing started.
				if (_focusObject is Control) {
					((Control)_focusObject).Focus();
				}
				lblPleaseWait.Visible = false;
				lblStatusCount.Visible = false;
				Refresh();
			}
		}

		/// <summary>
		/// Shows the error text in the red banner. Only Print and the grid are re-enabled here; the
		/// other controls stay as Bl_Processing left them.
		/// </summary>
		private void Bl_Error(VxErrorEventArgs e)
		{
			if (this.InvokeRequired) {
				Invoke(new InvokeErrorFunctionHandler(Bl_Error), new object[] { e });
			} else {
				buttonPrint.Enabled = true;
				eXamList.Enabled = true;
				lblPleaseWait.Visible = false;
				lblStatusCount.Visible = false;
				lblError.Text = "Error!\n\n" + e.Message;
				lblError.Visible = true;
				Refresh();
			}
		}

		/// <summary>
		/// Runs once the initial data is loaded. BeginInvoke queues it on the UI thread without
		/// blocking the raising thread. It rebuilds the filter lists, preselects the last patient
		/// from the registry, applies one combined filter, and then subscribes to the incremental
		/// load events.
		/// </summary>
		private void Bl_DataLoaded()
		{
			if (this.InvokeRequired) {
				BeginInvoke(new InvokeFunctionHandler(Bl_DataLoaded));
			} else {
				// Removing the handlers before adding them again at the end keeps at most one
				// subscription of each.
				Bl.ImageLoaded -= new VxImageEventHandler(myData_ImageLoaded);
				Bl.PatientLoaded -= new VxImageEventHandler(myData_PatientLoaded);
				Bl.TypeLoaded -= new VxImageEventHandler(myData_TypeLoaded);

				FilterInit();

				// Keeps the selection work below from pushing intermediate filters; only the
				// FilterChange call after the date clause applies one.
				filterChanging = true;

				// Filter based on last patient in VixWin
				if (VixWin.IsRunning) {
					// Get last patient from registry
					using (RegistryKey keyPatient = Registry.CurrentUser.OpenSubKey("Software\\Caldavo\\VixWin32\\Patient")) {
						if (keyPatient != null) {
							// The registry value "Last" holds an ID. It is compared to _PatientIDs
							// in lower case on both sides, so the match ignores case.
							string lastPatID = keyPatient.GetValue("Last", null) as string;
							if ((lastPatID != null) && (_PatientIDs != null) && (_PatientIDs.Length > 0)) {
								// Is last patient in the DB?
								lastPatID = lastPatID.ToLower();

								int lastPatIndex = -1;
								for (int i = 0; i < _PatientIDs.Length; i++) {
									if (_PatientIDs[i].ToLower().CompareTo(lastPatID) == 0) {
										lastPatIndex = i;
										break;
									}
								}

								// Apply selection/filter
								if (listPatients.Items.Count > 0) {
	                                // Only the matching patient stays checked and selected. If the
	                                // ID was not found, lastPatIndex is -1 and every row is
	                                // unchecked.
	                                for (int i = 0; i < _PatientIDs.Length; i++) {
										listPatients.SetItemChecked(i, (i == lastPatIndex));
										if (i == lastPatIndex) {
											listPatients.SetSelected(i, true);
										}
									}
								}
								// The handler is called directly to rebuild filterPatient from the
								// checked rows. Its own FilterChange call does nothing because
								// filterChanging is true. For example, only row 3 checked gives
								// "PatID IN ('<id of row 3>' )".
								listPatients_SelectedValueChanged(listPatients, new EventArgs());

								// For a found patient, the lower date bound moves to the earliest
								// creation date, so that patient's whole history shows instead of
								// just the last month.
								if (lastPatIndex > -1) {
									SetPeriodLower(Bl.MinCreationDate);
								}
							}
							// Close registry sub key
							keyPatient.Close();
						}
					}
				}

				// If no patients are selected then select all
				if (listPatients.SelectedItems.Count == 0) {
					// With no selected row, either because no registry value or no matching ID was
					// found, every patient is checked and the patient clause is cleared.
					for (int i = 0; i < listPatients.Items.Count; i++) {
						listPatients.SetItemChecked(i, true);
					}
					filterPatient = "";
				}

	            // The escaped slashes force a literal "/" whatever the current culture is, because
	            // the culture is switched in Main. For example, 7 March 2024 gives "#3/7/2024
	            // 00:00:00#". The upper bound ends at 23:59:59 so the whole last day is included.
	            string dtLowerX = periodLower.Value.ToString("M\\/d\\/yyyy") + " 00:00:00";
	            // The date clause is rebuilt here because SetPeriodLower above may have moved the
	            // lower bound after FilterInit built it.
	            string dtUpperX = periodUpper.Value.ToString("M\\/d\\/yyyy") + " 23:59:59";
	            filterCreationDate = string.Format("CreationDate>=#{0}# AND CreationDate<=#{1}#", dtLowerX, dtUpperX);

				filterChanging = false;
				// The one filter push for the whole load.
				FilterChange();

				// DataUpdated is subscribed only now, so grid refreshes begin after the first
				// filter is in place.
				Bl.DataUpdated += new VxInfoEventHandler(Bl_DataUpdated);
				Bl.ImageLoaded += new VxImageEventHandler(myData_ImageLoaded);
				Bl.PatientLoaded += new VxImageEventHandler(myData_PatientLoaded);
				Bl.TypeLoaded += new VxImageEventHandler(myData_TypeLoaded);

			}
		}

		/// <summary>
		/// Refills the grid from Bl.Images, looking up each entry with GetImage, and re-sorts by
		/// the current column.
		/// </summary>
		private void Bl_DataUpdated()
		{
			if (this.InvokeRequired) {
				BeginInvoke(new InvokeFunctionHandler(Bl_DataUpdated));
			} else {
				// Clear all the entries in the grid
				eXamList.Items.Clear();
				Refresh();
				eXamList.SuspendLayout();

				// Display the entries returned from the filter
				for (int i = 0; i < Bl.Images.Count; i++) {
					AddExamGridRow(Bl.GetImage(Bl.Images[i]));
				}

				if (eXamList.SortIndex >= 0) {
					eXamList.SortColumn();
				}

				// When the number of patients or types no longer matches the ID arrays, FilterInit
				// rebuilds both lists. That also resets every filter control and clause to its
				// defaults.
				if (_PatientIDs != null && Bl.Patients.Count != _PatientIDs.Length) {
					FilterInit();
				} else if (_TypeIDs != null && Bl.ImageTypes.Count != _TypeIDs.Length) {
					FilterInit();
				}

				if (eXamList.SortIndex >= 0) {
					eXamList.SortColumn();
				}

				eXamList.ResumeLayout();

				// Select the first visible row
				if (eXamList.Items.Count > 0) {
					eXamList.FocusedItem = eXamList.Items[0];
					eXamList.Items[0].Selected = true;
				}

				// Update the image info (in case the grid no longer has any selected items)
				if (eXamList.Items.Count == 0) {
					// An empty result clears the image and patient panels.
					UpdateImageInfo(null);
				}
			}
		}

		/// <summary>
		/// Enables or disables the filter inputs, Print and the grid together. The date pickers are
		/// not part of this set.
		/// </summary>
		private void ToggleControls(bool enable)
		{
			txtPatientFirstnameFilter.Enabled = enable;
			txtPatientLastnameFilter.Enabled = enable;

			buttonFilterAll.Enabled = enable;
			buttonFilterDateEarliest.Enabled = enable;
			buttonFilterDateLatest.Enabled = enable;
			buttonFilterNone.Enabled = enable;

			listPatients.Enabled = enable;
			listTypes.Enabled = enable;
			checkRealXRays.Enabled = enable;
			chkFilterPregnant.Enabled = enable;

			buttonPrint.Enabled = enable;
			eXamList.Enabled = enable;
		}
		#endregion

		#region Processing

		/// <summary>
		/// True when the shared region named "VixWinLogbook" is already open, which means another
		/// process created it.
		/// </summary>
		private bool IsApplicationRunning()
		{
			return _MemMappedFile.IsOpen("VixWinLogbook");
		}
		private void CreateSelfConnection()
		{
			_MemMappedFile.Create("VixWinLogbook");
		}
		private void OpenSelfConnection()
		{
			_MemMappedFile.Open("VixWinLogbook");
		}
		private void SendSelfConnection(string Cmd)
		{
			_MemMappedFile.Send(Cmd);
		}
		private void CloseSelfConnection()
		{
			_MemMappedFile.Close();
		}

		/// <summary>
		/// Called when a second instance sends its command line. The string is ignored and the
		/// window is activated.
		/// </summary>
		private void MemMappedFile_OnGotMessage(string str)
		{
			Activate();
		}

		#endregion
		#region Event handling

		#region MainForm
		// Note: MainForm_Load is called right after MainForm construtor is finished
		// ===> Nice place to put initialization code
		private void MainForm_Load(object sender, EventArgs e)
		{
            // Responds to changes in Business Logic state
			Bl.Processing += new VxInfoEventHandler(Bl_Processing);
            // The state handlers are attached before Bl.Init runs, so any event that Init raises
            // already reaches this form.
            Bl.Ready += new VxInfoEventHandler(Bl_Ready);
            Bl.Error += new VxErrorEventHandler(Bl_Error);
            Bl.DataLoaded += new VxInfoEventHandler(Bl_DataLoaded);

            // Initialized the Business Logic
			Bl.Init(StatusUpdate);
            // The window title has the form "Name (major.minor) [database path]"; assembly version
            // 2.3 gives "(2.3)".
            this.Text = string.Format("{0} ({1}.{2}) [{3}]", Bl.LoadRes("Application.Name", "X-Ray Logbook for VixWin"), GetType().Assembly.GetName().Version.Major, GetType().Assembly.GetName().Version.Minor, VixWin.DBPath);
            InitExamGrid();
        }

		private void buttonPrint_Click(object sender, EventArgs e)
		{
			// Opens the print dialog modally. No filter or selection is passed to it from this
			// form.
			DlgPrint dlgPrint = new DlgPrint();
			dlgPrint.ShowDialog();
		}

		private void buttonQuit_Click(object sender, EventArgs e)
		{
			Close();
		}
        #endregion

		#region Filter
		/// <summary>
		/// Doubles each apostrophe so a value stays inside its quoted filter literal. For example,
		/// O'Neil becomes O''Neil. Null becomes empty.
		/// </summary>
		private static string QuoteFilterValue(string value)
		{
			return (value == null) ? "" : value.Replace("'", "''");
		}

		/// <summary>
		/// Builds the patient clause from the checked rows. No rows checked gives PatID='', which
		/// can match only rows with an empty ID. All rows checked gives an empty clause, meaning no
		/// restriction. Some rows checked gives an IN list; for example, IDs A and C give "PatID IN
		/// ('A','C' )". With CheckOnClick, one click both selects and toggles a row.
		/// </summary>
		private void listPatients_SelectedValueChanged(object sender, EventArgs e)
		{
            filterPatient = "";
			if (listPatients.CheckedIndices.Count == 0) {
				filterPatient = "PatID=''";
			} else if (listPatients.CheckedIndices.Count < listPatients.Items.Count) {
				bool firstTime = true;
				foreach (int i in listPatients.CheckedIndices) {
					if (firstTime) {
						filterPatient += string.Format("PatID IN ('{0}'", QuoteFilterValue(_PatientIDs[i]));
						firstTime = false;
					} else {
						filterPatient += string.Format(",'{0}'", QuoteFilterValue(_PatientIDs[i]));
					}
				}
				filterPatient += " )";
			}
			FilterChange();
		}


		/// <summary>
		/// Clicking a row shows that patient's details, whether or not the row is checked.
		/// </summary>
		private void listPatients_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (listPatients.SelectedIndex >= 0) {
				UpdatePatientInfo(_PatientIDs[listPatients.SelectedIndex]);
			}
		}

		/// <summary>
		/// Joins the checked types with OR. Types 2 and 5 give "Type=2 OR Type=5 OR ", and the
		/// trailing four characters " OR " are removed. With none checked, the clause is Type=-1.
		/// Even when every type is checked, the full OR list is still sent.
		/// </summary>
		private void listTypes_SelectedValueChanged(object sender, EventArgs e)
		{
			filterType = "";
			foreach (int i in listTypes.CheckedIndices) {
				filterType += string.Format("Type={0} OR ", (int)_TypeIDs[i]);
			}
			if (filterType.Length > 0) {
				filterType = filterType.Remove(filterType.Length - 4, 4);
			} else {
				filterType = "Type=-1";
			}
			FilterChange();
		}

		/// <summary>
		/// Keeps the upper date from going past now. The date clause is kept only if the chosen
		/// range is narrower than the data's creation-date span; otherwise the clause is dropped.
		/// Both bounds cover whole days.
		/// </summary>
		private void period_Validating(object sender, CancelEventArgs e)
		{
			// make sure upper date is not in the future
			DateTime now = DateTime.Now;
			if (periodUpper.Value > now) {
				periodUpper.Value = now;
			}

			// check range 
			if ((periodLower.Value > Bl.MinCreationDate) || (periodUpper.Value < Bl.MaxCreationDate)) {
				// Filter on daterange
				string dtLower = periodLower.Value.ToString("M\\/d\\/yyyy") + " 00:00:00";
				string dtUpper = periodUpper.Value.ToString("M\\/d\\/yyyy") + " 23:59:59";
				filterCreationDate = string.Format("CreationDate>=#{0}# AND CreationDate<=#{1}#", dtLower, dtUpper);
			} else {
				// No date filtering necessary
                filterCreationDate = "";
			}

			FilterChange();
		}
		private void period_CloseUp(object sender, EventArgs e)
		{
			// Applies the date filter as soon as the calendar drop-down closes, without waiting
			// for the picker to lose focus.
			period_Validating(sender, new CancelEventArgs(false));
		}

		private void chkFilterPregnant_CheckStateChanged(object sender, EventArgs e)
		{
			// Maps the three check states to "NOT IsPregnant", "IsPregnant" or no clause.
			CheckState cs = chkFilterPregnant.CheckState;
			if (cs == CheckState.Unchecked) {
				filterPregnancy = "NOT IsPregnant";
			} else if (cs == CheckState.Checked) {
				filterPregnancy = "IsPregnant";
			} else {
				filterPregnancy = "";
			}
			FilterChange();
		}

        private void checkRealXRays_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking removes the restriction completely; it does not select only images that
            // are not real x-rays.
            CheckState cs = checkRealXRays.CheckState;
            if (cs == CheckState.Checked) {
                filterRealXRay = "IsRealXRay";
            } else {
                filterRealXRay = "";
            }
            FilterChange();
        }


		private void buttonFilterAll_Click(object sender, System.EventArgs e)
		{
			FilterSelectAll();
		}
		private void buttonFilterNone_Click(object sender, System.EventArgs e)
		{
			FilterSelectNone();
		}

		private void menuFilterListPatientsAll_Click(object sender, EventArgs e)
		{
			// The flag keeps the per-row checks from producing partial filters; the patient clause
			// is then cleared and applied once.
			filterChanging = true;
			for (int i = 0; i < listPatients.Items.Count; i++) {
				listPatients.SetItemChecked(i, true);
			}
			filterPatient = "";
			filterChanging = false;
			FilterChange();
		}
		private void menuFilterListPatientsNone_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < listPatients.Items.Count; i++) {
				listPatients.SetItemChecked(i, false);
			}
			// The clause that matches only empty patient IDs stands for "no patient checked".
			filterPatient = "PatID=''";
			FilterChange();
		}

		private void menuFilterListTypesAll_Click(object sender, EventArgs e)
		{
			filterChanging = true;
			for (int i = 0; i < listTypes.Items.Count; i++) {
				listTypes.SetItemChecked(i, true);
			}
			filterType = "";
			filterChanging = false;
			FilterChange();
		}
		private void menuFilterListTypesNone_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < listTypes.Items.Count; i++) {
				listTypes.SetItemChecked(i, false);
			}
			// Type -1 is used as the clause for "no type checked".
			filterType = "Type=-1";
			FilterChange();
		}

		private void buttonFilterDateEarliest_Click(object sender, EventArgs e)
		{
			// Sets the lower bound to the earliest creation date and reruns validation to rebuild
			// the date clause. Clicking the "from" label calls this handler as well.
			periodLower.Value = Bl.MinCreationDate;
			period_Validating(sender, new CancelEventArgs(false));
		}
		private void buttonFilterDateLatest_Click(object sender, EventArgs e)
		{
			periodUpper.Value = Bl.MaxCreationDate;
			period_Validating(sender, new CancelEventArgs(false));
		}

		/// <summary>
		/// Delays the name search until typing pauses. It is created on demand and is null whenever
		/// no search is pending.
		/// </summary>
		private System.Windows.Forms.Timer typingTimer;
		private void txtPatientFilter_TextChanged(object sender, EventArgs e)
		{
			_focusObject = sender;

			// If both fields are empty or Patient List is empty
			if (((txtPatientFirstnameFilter.Text.Length == 0) && (txtPatientLastnameFilter.Text.Length == 0)) || (listPatients.Items.Count == 0)) {
				if (typingTimer != null) {
					typingTimer.Dispose();
					typingTimer = null;
				}
				if (lastSelectStateAll) {
					FilterSelectAll();
				} else {
					FilterSelectNone();
				}
				return;
			}

			// Every keystroke restarts a 500 ms countdown. Typing "Smi" quickly therefore restarts
			// it three times and runs one search.
			if (typingTimer == null) {
				typingTimer = new System.Windows.Forms.Timer();
				typingTimer.Tick += new EventHandler(typingTimer_Tick);
				typingTimer.Interval = 500;
			} else {
				typingTimer.Stop();
			}
			typingTimer.Start();
		}
		/// <summary>
		/// One-shot search: the timer is stopped and disposed first. FindPatients returns the
		/// matching IDs; matching rows are checked, all others unchecked, and an IN list is built
		/// from them.
		/// </summary>
		private void typingTimer_Tick(object sender, EventArgs e)
		{
			typingTimer.Stop();
			typingTimer.Dispose();
			typingTimer = null;

			ArrayList patIDs = Bl.FindPatients(txtPatientLastnameFilter.Text, txtPatientFirstnameFilter.Text);

			// The caller's filterChanging value is saved and restored, so an outer batch stays
			// silenced after this method returns.
			bool filterWasChanging = filterChanging;
			filterChanging = true;
			this.SuspendLayout();

			listPatients.ClearSelected();
			filterPatient = "";
			bool firstTime = true;

			// Step through each entry in the Patient List  
			for (int i = 0; i < listPatients.Items.Count; i++) {

				// Enable list item if in matching array
				if ((patIDs != null) && patIDs.Contains(_PatientIDs[i])) {
					listPatients.SetItemChecked(i, true);
					if (firstTime) {
						filterPatient += string.Format("PatID IN ('{0}'", QuoteFilterValue(_PatientIDs[i]));
						firstTime = false;
					} else {
						filterPatient += string.Format(",'{0}'", QuoteFilterValue(_PatientIDs[i]));
					}
				} else {
					listPatients.SetItemChecked(i, false);
				}
			}

			// Also add to the list any other previously checked patients that still match the new filter
			foreach (int i in listPatients.CheckedIndices) {
				if (firstTime) {
					filterPatient += string.Format("PatID IN ('{0}'", QuoteFilterValue(_PatientIDs[i]));
					firstTime = false;
				} else {
					filterPatient += string.Format(",'{0}'", QuoteFilterValue(_PatientIDs[i]));
				}
			}

			// If the patients filter is empty (because no patient matched)
			// add a filter that will find nothing
			if (filterPatient.Length > 0) {
				filterPatient += " )";
			} else {
				filterPatient = "PatID=''";
			}

			this.ResumeLayout();
			filterChanging = filterWasChanging;
			FilterChange();
		}

		#endregion

		#region Export events from business logic
		/// <summary>
		/// Adds one newly loaded image as a row, re-sorts the grid and selects the new row; any
		/// exception is shown in a message box. This runs without an Invoke wrapper.
		/// </summary>
		private void myData_ImageLoaded(VxEventArgs e)
		{
			try {
				eXamList.Items.ClearSelection();
				int rowID = AddExamGridRow(e.Image);
				eXamList.SortColumn();
				if (rowID >= 0) {
					eXamList.Items[rowID].Selected = true;
				}

			} catch (Exception exc) {
				System.Windows.Forms.MessageBox.Show(exc.ToString(), "Logbook");
			}
		}
		private void myData_PatientLoaded(VxEventArgs e)
		{
			// A new patient rebuilds both lists, which also resets the filters, and then shows
			// that patient's details.
			FilterInit();
			UpdatePatientInfo(e.Image.PatientID);
		}
		private void myData_TypeLoaded(VxEventArgs e)
		{
            string pat = "";
            // The selected patient's ID is captured before FilterInit clears the list, so that
            // patient can be shown again afterwards.
            if (GetListPatientSelectedIndex() >= 0) {
                pat = _PatientIDs[GetListPatientSelectedIndex()];
            }
            FilterInit();
            if (pat != null) {
                UpdatePatientInfo(pat);
            }
		}

		/// <summary>
		/// Progress callback passed to Bl.Init. For example, Count 40 and Total 200 show "40/200".
		/// </summary>
		private void StatusUpdate(object o, VxStatusEventArgs e)
		{
			SetPleaseWaitText((e.Count + "/" + e.Total));
		}

		#endregion
		#region Filter
		/// <summary>
		/// Rebuilds both checklists with every row checked, refills the parallel ID arrays, and
		/// resets every clause and control to its default. The defaults are the last month,
		/// pregnancy Indeterminate and real x-rays only. The result is pushed with a single
		/// FilterChange.
		/// </summary>
		private void FilterInit()
		{
			try {
				filterChanging = true;
				grpFilter.SuspendLayout();

				DataView dv;

				// Patients
				ClearListPatients();
				dv = Bl.Patients;
				string[] patIDTemp = new string[dv.Count];
				int patIDCount = 0;
				foreach (DataRowView row in dv) {
					// The display name is "Last, First". With only a first name it becomes ",
					// First", and with neither name it falls back to the ID.
					string name = "";
					if (row["LastName"] != DBNull.Value) {
						name = (string)row["LastName"];
					}
					if (row["FirstName"] != DBNull.Value) {
						name += ", " + (string)row["FirstName"];
					}
					if (name == "") {
						name = (string)row["ID"];
					}

					// The index returned by AddListPatient is the array slot for the ID. A result
					// of -1 skips the row, and the count decides the final array size.
					int n = AddListPatient(name, true);
					if (n != -1) {
						patIDTemp[n] = (string)row["ID"];
						patIDCount++;
					}
				}
				if (patIDCount > 0) {
					_PatientIDs = new string[patIDCount];
					for (int i = 0; i < patIDCount; i++) {
						_PatientIDs[i] = patIDTemp[i];
					}
				}
				filterPatient = "";

				// Types
				ClearListTypes();
				dv = Bl.ImageTypes;
				VxImageType[] typeIDTemp = new VxImageType[Bl.ImageTypes.Count];
				int typeIDCount = 0;
				foreach (DataRowView row in dv) {
					// The type row's label is the enum value's name.
					string type = ((VxImageType)row["ID"]).ToString();

					int n = AddListType(type, true);
					if ((n != -1) && (patIDTemp.Length > 0)) {
						typeIDTemp[n] = (VxImageType)row["ID"];
						typeIDCount++;
					}
				}
				if (typeIDCount > 0) {
					_TypeIDs = new VxImageType[typeIDCount];
					for (int i = 0; i < typeIDCount; i++) {
						_TypeIDs[i] = typeIDTemp[i];
					}
				}
				filterType = "";

				// Init period dates
				InitPeriodDates();

				// Creation date
	            string dtLower = periodLower.Value.ToString("M\\/d\\/yyyy") + " 00:00:00";
	            string dtUpper = periodUpper.Value.ToString("M\\/d\\/yyyy") + " 23:59:59";
	            filterCreationDate = string.Format("CreationDate>=#{0}# AND CreationDate<=#{1}#", dtLower, dtUpper);

				// Pregnancy state
				chkFilterPregnant.CheckState = CheckState.Indeterminate;
				filterPregnancy = "";

                // RealXRays
                checkRealXRays.Checked = true;
                // The default here keeps real x-rays only, whereas FilterSelectAll turns this
                // filter off.
                filterRealXRay = "IsRealXRay";

				grpFilter.ResumeLayout();
				filterChanging = false;
				FilterChange();
			} catch (Exception exc) {
				System.Windows.Forms.MessageBox.Show(exc.ToString(), "Logbook");
			}
		}

		/// <summary>
		/// Default range runs from one month ago to now. For example, if now is 15 May, the lower
		/// bound is 15 April at the same time of day.
		/// </summary>
		private void InitPeriodDates()
		{
			DateTime now = DateTime.Now;
			SetPeriodLower(now.AddMonths(-1));
			SetPeriodUpper(now);
		}
		/// <summary>
		/// Widens the pickers to the data's full creation-date span, clamped to the picker limits.
		/// For example, a minimum of DateTime.MinValue becomes 1 Jan 1753.
		/// </summary>
		private void AdjustPeriodDates()
		{
			if (Bl.MinCreationDate >= DATESELMIN) {
				SetPeriodLower(Bl.MinCreationDate);
			} else {
				SetPeriodLower(DATESELMIN);
			}

			if (Bl.MaxCreationDate <= DATESELMAX) {
				SetPeriodUpper(Bl.MaxCreationDate);
			} else {
				SetPeriodUpper(DATESELMAX);
			}
		}

		/// <summary>
		/// Joins the non-empty clauses in a fixed order and removes the last " AND " (five
		/// characters). For example, a patient clause "PatID IN ('A' )" plus IsRealXRay gives
		/// "(PatID IN ('A' )) AND (IsRealXRay)". When all clauses are empty the filter is null. It
		/// is assigned only when it differs from the current ImageFilter.
		/// </summary>
		private void FilterChange()
		{
			if (!filterChanging) {
				string filter = "";
				if (filterPatient.Length > 0) {
					filter += string.Format("({0}) AND ", filterPatient);
				}
				if (filterCreationDate.Length > 0) {
					filter += string.Format("({0}) AND ", filterCreationDate);
				}
				if (filterType.Length > 0) {
					filter += string.Format("({0}) AND ", filterType);
				}
				if (filterPregnancy.Length > 0) {
					filter += string.Format("({0}) AND ", filterPregnancy);
				}
                if (filterRealXRay.Length > 0) {
					filter += string.Format("({0}) AND ", filterRealXRay);
				}
                if (filter.Length > 0) {
                    filter = filter.Remove(filter.Length - 5, 5);
                } else {
                    filter = null;
                }

				if (filter != Bl.ImageFilter) {
					Bl.ImageFilter = filter;
				}
			}
		}

		/// <summary>
		/// Widens the dates to the full data span and clears every clause. It checks all patients
		/// and types, sets pregnancy to Indeterminate and switches off the real-x-ray restriction.
		/// The change events that these control updates raise are silenced until the single
		/// FilterChange call.
		/// </summary>
		private void FilterSelectAll()
		{
			bool changeFilter = filterChanging;
			filterChanging = true;

			AdjustPeriodDates();
			filterCreationDate = "";

			for (int i = 0; i < listPatients.Items.Count; i++) {
				listPatients.SetItemChecked(i, true);
			}
			filterPatient = "";

			for (int i = 0; i < listTypes.Items.Count; i++) {
				listTypes.SetItemChecked(i, true);
			}
			filterType = "";

			chkFilterPregnant.CheckState = CheckState.Indeterminate;
            filterPregnancy = "";

            checkRealXRays.Checked = false;
            filterRealXRay = "";

			filterChanging = changeFilter;
			FilterChange();

			lastSelectStateAll = true;
		}
		private void FilterSelectNone()
		{
			// Clears the grid at once rather than waiting for the filtered data. Only the patient
			// side is reset; the type, date and real-x-ray clauses stay as they were.
			eXamList.Items.Clear();

			bool changeFilter = filterChanging;
			filterChanging = true;

			for (int i = 0; i < listPatients.Items.Count; i++) {
				listPatients.SetItemChecked(i, false);
			}
			filterPatient = "PatID=''";

			chkFilterPregnant.CheckState = CheckState.Indeterminate;

			filterChanging = changeFilter;
			FilterChange();

			// The flag is set before the name boxes are cleared. When clearing them raises
			// TextChanged and both boxes are empty, the empty-box branch repeats None instead of
			// All.
			lastSelectStateAll = false;

			txtPatientLastnameFilter.Text = "";
			txtPatientFirstnameFilter.Text = "";
		}
		#endregion

		#region Dohvat slika
		// Methods for dynamic grid
		private void InitExamGrid()
		{
			// Columns are added only once. Their order sets the sub-item indices that
			// AddExamGridRow writes: 0 last name through 10 dose.
			if (eXamList.Columns.Count == 0) {
				EXamColumn column = null;

				column = new EXamColumn();
				column.Name = "LastName";
				column.Text = Bl.LoadRes("Patient.Lastname", "Lastname");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "FirstName";
				column.Text = Bl.LoadRes("Patient.Firstname", "Firstname");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "BirthDate";
				column.Text = Bl.LoadRes("Patient.Birthdate", "Birthdate");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "CreationDate";
				column.Text = Bl.LoadRes("Image.AcquisitionDate", "Acquisition date");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "Teeth";
				column.Text = Bl.LoadRes("Image.Toothnumber", "Toothnumber");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "Type";
				column.Text = Bl.LoadRes("Image.Imagetype", "Imagetype");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "Source";
				column.Text = Bl.LoadRes("Image.Source", "Source");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "ExposureVoltage";
				column.Text = Bl.LoadRes("Image.Voltage", "Voltage");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "ExposureCurrent";
				column.Text = Bl.LoadRes("Image.Current", "Current");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "ExposureTime";
				column.Text = Bl.LoadRes("Image.Time", "Time");
				eXamList.Columns.Add(column);

				column = new EXamColumn();
				column.Name = "ExposureDose";
				column.Text = Bl.LoadRes("Image.Dose", "Dose");
				eXamList.Columns.Add(column);

			}
		}

		/// <summary>
		/// Adds one grid row for an image and returns the row's index after insertion. It returns
		/// -1 when the image is null or filling the row throws.
		/// </summary>
		private int AddExamGridRow(VxImage image)
		{
			int rowID = -1;

			try {
				if (image != null) {
					EXamItem item = AddExamListItem(image.PatientLastName);
					ChangeExamListSubItemText(item, 1, image.PatientFirstName);

					item.SubItems[1].Text = image.PatientFirstName;

					// DateTime.MinValue marks a missing date and is shown as an empty cell.
					if (image.PatientBirthdate != DateTime.MinValue) {
						item.SubItems[2].Timestamp = image.PatientBirthdate;
						item.SubItems[2].Text = "d";
					} else {
						item.SubItems[2].Text = "";
					}

					DateTime creationDateTime = image.ImageCaptureDate;
					if (creationDateTime != DateTime.MinValue) {
						item.SubItems[3].Timestamp = creationDateTime;
						item.SubItems[3].Text = "d";
					} else {
						item.SubItems[3].Text = "";
					}

					item.SubItems[4].Text = image.Teeth.Teeth;
					item.SubItems[5].Text = image.ImageType.ToString();
					item.SubItems[6].Text = image.ImageSource.ToString();
					// Exposure values of zero are treated as not recorded and left blank.
					item.SubItems[7].Text = (image.ExposureVoltage != 0) ? image.ExposureVoltage.ToString() : "";
					item.SubItems[8].Text = (image.ExposureCurrent != 0) ? image.ExposureCurrent.ToString() : "";
					item.SubItems[9].Text = (image.ExposureTime != 0) ? image.ExposureTime.ToString() : "";
					item.SubItems[10].Text = (image.ExposureDose != 0) ? image.ExposureDose.ToString() : "";

					// The image object is stored on the row so that the selection handler can read
					// it back.
					item.Tag = image;

					rowID = eXamList.Items.FindItemIndex(item);
				}
			} catch (Exception exc) {
				System.Windows.Forms.MessageBox.Show(exc.ToString(), "Logbook");
			}

			return rowID;
		}

		private void eXamList_ItemChangedEvent(object sender, ChangedEventArgs e)
		{
			// This local variable hides the field of the same name; it is the list that raised the
			// event.
			EXamListView eXamList = (EXamListView)sender;
			if (eXamList.SelectedItems.Count > 0 && eXamList.FocusedItem != null) {
				try {
					// The focused row's stored image drives both the patient panel and the image
					// panel.
					VxImage image = eXamList.FocusedItem.Tag as VxImage;
					UpdatePatientInfo(image.PatientID);
					UpdateImageInfo(image);
				} catch (Exception exc) {
					System.Windows.Forms.MessageBox.Show(exc.ToString(), "Logbook");
				}
			}
		}
		#endregion
		#region Update image and patient information based upon item selected
		/// <summary>
		/// A null image clears every image label and also the patient name, birth date and sex
		/// labels. The pregnancy label is made visible only for female patients.
		/// </summary>
		private void UpdateImageInfo(VxImage image)
		{
			if (image != null) {
				lblImgCreation.Text = string.Format("{0} {1}", image.ImageCaptureDate.ToShortDateString(), image.ImageCaptureDate.ToShortTimeString());
				lblImgFilename.Text = image.ImageFileName;

				lblImgType.Text = image.ImageType.ToString();
				lblImgTooth.Text = image.Teeth.Teeth;

				lblImageCurrent.Text = image.ExposureCurrent.ToString();
				lblImageVoltage.Text = image.ExposureVoltage.ToString();
				lblImageDuration.Text = image.ExposureTime.ToString();

				if (image.PatientGender == PatientGender.Female) {
					lblPatPregnant.Visible = true;
					if (image.PatientIsPregnant) {
						lblPatPregnant.Text = Bl.LoadRes("Patient.WasPregnant", "Was Pregnant");
					} else {
						lblPatPregnant.Text = Bl.LoadRes("Patient.WasNotPregnant", "Was not Pregnant");
					}
				} else {
					lblPatPregnant.Visible = false;
				}
			} else {
				lblImgCreation.Text = "";
				lblImgFilename.Text = "";

				lblImgTooth.Text = "";
				lblImgType.Text = "";

				lblImageVoltage.Text = "";
				lblImageCurrent.Text = "";
				lblImageDuration.Text = "";
				lblPatPregnant.Text = "";

				lblPatName.Text = "";
				lblPatBirthdate.Text = "";
				lblPatSex.Text = "";
			}
		}

		// updates the selected patient - also used by theMainForm_ImageLoad function
		// to update when we switch from image to image
		// previously this was its own event on selectedIndex, but
		// that made the UI sluggish
		private void UpdatePatientInfo(string PatID)
		{
			try {
				DataView dv = Bl.Patients;
				// DataView.Find searches on the sort key, so the view is sorted by ID before
				// looking the patient up.
				dv.Sort = "ID";

				int result = dv.Find(PatID);
				if (result >= 0) {
					SetPatientNameLabelText(string.Format("{0}, {1}", dv[result]["LastName"], dv[result]["FirstName"]));

					try {
						// A missing or non-date birth date makes the cast throw, and the label is
						// then left blank.
						SetPatientBirthdateLabelText(((DateTime)dv[result]["BirthDate"]).ToShortDateString());
					} catch {
						SetPatientBirthdateLabelText("");
					}

					PatientGender patientGender;
					if (dv[result]["Sex"] == DBNull.Value) {
						patientGender = PatientGender.Unknown;
					} else {
						try {
							// Sex values that cannot be cast to PatientGender fall back to
							// Unknown, which shows an empty label.
							patientGender = (PatientGender)dv[result]["Sex"];

						} catch {
							patientGender = PatientGender.Unknown;
						}
					}
					switch (patientGender) {
						case PatientGender.Male:
							SetPatientGenderLabelText(Bl.LoadRes("Patient.Male", "Male"));
							break;

						case PatientGender.Female:
							SetPatientGenderLabelText(Bl.LoadRes("Patient.Female", "Female"));
							break;

						default:
							SetPatientGenderLabelText("");
							break;
					}


					bool changeFilter = filterChanging;
					filterChanging = true;
					// Moves the list selection to this patient when it differs. Setting
					// SelectedIndex raises the list's selection events, and the flag keeps the
					// resulting patient-clause rebuild from pushing a new filter.
					if (GetListPatientSelectedIndex() < 0 || _PatientIDs[GetListPatientSelectedIndex()] != PatID) {
						for (int i = 0; i < listPatients.Items.Count; i++) {
							if (_PatientIDs[i] == PatID) {
								SetListPatientSelectedIndex(i);
							}
						}
					}
					filterChanging = changeFilter;
				}
			} catch (Exception exc) {
				System.Windows.Forms.MessageBox.Show(exc.ToString(), "Logbook");
			}
		}
		#endregion


		private void grpFilter_Enter(object sender, EventArgs e)
		{

		}

		private void lblPleaseWait_Click(object sender, EventArgs e)
		{

		}
				#endregion

	}
}
