using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;

namespace QuaneRen.Globals.Forms {
  /// <summary>
  /// This class implements Taskbar control. 
  /// </summary>
  public class Taskbar : UserControl {
    /// <summary>
    /// Pairs a form with the button that represents it; both fields are references, so copies of an
    /// item still change the same button.
    /// </summary>
    private struct TaskbarItem {
      public Form form;
      public Button button;

      public TaskbarItem(Form form, Button button) {
        this.form = form;
        this.button = button;
      }
    }

    private static readonly int DEFAULT_WIDTH = 155;
    private static readonly int DEFAULT_PADDING = 1;
    private static readonly int DEFAULT_HEIGHT_PADDING = 1;

    private IContainer components;
    private Panel ctlPanel;
    private List<TaskbarItem> itemsList = new List<TaskbarItem>();
    private ToolTip toolTip;
    private Color selectedColor = Color.Silver;
    private Color textColor = Color.Black;

    public Taskbar() {
      InitializeComponent();
    }

    /// <summary>
    /// Returns true if the specified form exists in the taskbar
    /// </summary>
    /// <param name="form">A form instance</param>
    /// <returns>Returns true if the specified form exists in the taskbar</returns>
    public bool Exists(Form form) {
      foreach (TaskbarItem item in itemsList) {
        if (form == item.form)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Adds a new item to the taskbar that represents the given form
    /// </summary>
    public void Add(Form form) {
      // Without this check, a second Add would create a duplicate button and attach every handler
      // twice.
      if (Exists(form))
        return;

      Button button = CreateTaskButton(form);
      toolTip.SetToolTip(button, button.Text);
      itemsList.Add(new TaskbarItem(form, button));
      form.FormClosed += OnFormClosed;
      form.Activated += OnFormActivated;
      form.TextChanged += OnFormTextChanged;
      button.Click += OnButtonClicked;
      AddTaskButton(button);
    }

    /// <summary>
    /// Removes the item which represents the given form. If the item doesn't exist, 
    /// nothing happens.
    /// </summary>
    public void Remove(Form form) {
      if (!Exists(form))
        return;

      TaskbarItem item = GetTaskbarItem(form);
      ctlPanel.Controls.Remove(item.button);
      // TaskbarItem is a struct, so List.Remove finds the entry by comparing its form and button
      // fields, not by identity.
      itemsList.Remove(item);
      // Unsubscribing stops later title changes reaching OnFormTextChanged, whose lookup throws
      // for a form no longer in the list.
      item.form.FormClosed -= OnFormClosed;
      item.form.Activated -= OnFormActivated;
      item.form.TextChanged -= OnFormTextChanged;
      item.button.Click -= OnButtonClicked;
      RecalculateItemsSize();
    }

    /// <summary>
    /// Removes the item by the given index.
    /// </summary>
    public void RemoveAt(int index) {
      // An index outside the list throws ArgumentOutOfRangeException here, before anything is
      // removed.
      TaskbarItem item = itemsList[index];
      Remove(item.form);
    }

    /// <summary>
    /// Returns the form by the index. Throws ArgumentOutOfRange exception
    /// if the given index doesn't exist in the taskbar.
    /// </summary>
    /// <param name="index">the zero-based index of the form to get</param>
    public Form GetAt(int index) {
      return itemsList[index].form;
    }

    /// <summary>
    /// Removes all taskbar items
    /// </summary>
    public void Clear() {
      // Remove shrinks the list on each call, so always taking index 0 drains it without
      // enumerating a collection that is being changed.
      while (itemsList.Count > 0) {
        RemoveAt(0);
      }
    }

    /// <summary>
    /// Returns a number of items in the taskbar
    /// </summary>
    public int Count { get { return itemsList.Count; } }

    /// <summary>
    /// Gets or sets a background color of an active form button.
    /// </summary>
    public Color SelectedColor {
      get { return selectedColor; }
      set { selectedColor = value; }
    }

    /// <summary>
    /// Gets or sets a text color of all taskbar items.
    /// </summary>
    public Color TextColor {
      get { return textColor; }
      set {
        textColor = value;
        // Only buttons in the panel are recoloured; new buttons take textColor in
        // CreateTaskButton.
        foreach (Control item in ctlPanel.Controls)
          if (item is Button) item.ForeColor = value;
      }
    }

    private void OnFormClosed(object sender, EventArgs e) {
      Remove((Form)sender);
    }

    private void OnFormActivated(object sender, EventArgs e) {
      // Only the activated form's button is highlighted; every other button goes back to the panel
      // colour.
      foreach (TaskbarItem item in itemsList)
        if (item.form == sender) {
          item.button.FlatStyle = FlatStyle.Flat;
          item.button.BackColor = selectedColor;
        } else {
          item.button.FlatStyle = FlatStyle.Standard;
          item.button.BackColor = ctlPanel.BackColor;
        }
    }

    private void OnButtonClicked(object sender, EventArgs e) {
      foreach (TaskbarItem item in itemsList)
        if (item.button == sender) {
          item.button.FlatStyle = FlatStyle.Flat;
          item.button.BackColor = selectedColor;
          item.form.Activate();
        } else {
          item.button.FlatStyle = FlatStyle.Standard;
          item.button.BackColor = ctlPanel.BackColor;
        }
    }

    private void OnFormTextChanged(object sender, EventArgs e) {
      Form form = (Form)sender;
      TaskbarItem item = GetTaskbarItem(form);
      item.button.Text = form.Text;
      toolTip.SetToolTip(item.button, form.Text);
    }

    private void AddTaskButton(Button button) {
      ctlPanel.Controls.Add(button);
      RecalculateItemsSize();
    }

    /// <summary>
    /// Creates a Button to represent the form specified.
    /// </summary>
    /// <param name="form">a form which is represented with the button</param>
    private Button CreateTaskButton(Form form) {
      Button button = new Button();
      // Height leaves DEFAULT_HEIGHT_PADDING above and below; with the 37-pixel panel this gives
      // 35.
      button.Size = new Size(DEFAULT_WIDTH, ctlPanel.Height - 2 * DEFAULT_HEIGHT_PADDING);
      button.Margin = new Padding(DEFAULT_PADDING);
      button.ImageAlign = ContentAlignment.TopLeft;
      button.TextAlign = ContentAlignment.MiddleLeft;
      button.TextImageRelation = TextImageRelation.ImageBeforeText;
      button.UseCompatibleTextRendering = true;
      button.Text = form.Text;
      button.ForeColor = textColor;
      button.FlatAppearance.BorderColor = Color.Black;
      // The icon is scaled to 24x24 so every button shows an image of the same size.
      if (form.Icon != null)
        button.Image = new Bitmap(form.Icon.ToBitmap(), new Size(24, 24));
      return button;
    }

    private void RecalculateItemsSize() {
      if (itemsList.Count == 0) return;

      // Each button gets an equal share of the control's width, capped at DEFAULT_WIDTH. For
      // example, a width of 537 with 5 items gives 538 / 5 - 2 = 105; with 3 items, 177 is capped
      // to 155.
      int width = (this.Width + DEFAULT_PADDING) / itemsList.Count - 2 * DEFAULT_PADDING;
      if (width > DEFAULT_WIDTH) 
        width = DEFAULT_WIDTH;

      int x = DEFAULT_PADDING;
      // Buttons are laid out left to right in panel order, which is the order they were added,
      // each DEFAULT_PADDING * 2 pixels apart.
      foreach (Control item in ctlPanel.Controls) {
        item.Width = width;
        item.Location = new Point(x, DEFAULT_HEIGHT_PADDING);
        item.Height = ctlPanel.Height - 2 * DEFAULT_HEIGHT_PADDING;
        x += item.Width + DEFAULT_PADDING * 2;
      }
    }

    private int GetIndex(Form form) {
      for (int i = 0; i < itemsList.Count; i++)
        if (form == itemsList[i].form)
          return i;
      throw new ArgumentException("The form is not found in the list");
    }

    private TaskbarItem GetTaskbarItem(Form form) {
      foreach (TaskbarItem item in itemsList)
        if (item.form == form)
          return item;
      throw new ArgumentException("The form is not found in the list");
    }

    /// <summary>
    /// The panel fills the control, so resizing the control re-spreads the buttons.
    /// </summary>
    private void ctlPanel_SizeChanged(object sender, EventArgs e) {
      RecalculateItemsSize();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.ctlPanel = new System.Windows.Forms.Panel();
      this.toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // ctlPanel
      // 
      this.ctlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ctlPanel.Location = new System.Drawing.Point(0, 0);
      this.ctlPanel.Name = "ctlPanel";
      this.ctlPanel.Size = new System.Drawing.Size(537, 37);
      this.ctlPanel.TabIndex = 0;
      this.ctlPanel.SizeChanged += new System.EventHandler(this.ctlPanel_SizeChanged);
      // 
      // Taskbar
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.ctlPanel);
      this.MinimumSize = new System.Drawing.Size(0, 35);
      this.Name = "Taskbar";
      this.Size = new System.Drawing.Size(537, 37);
      this.ResumeLayout(false);

    }
  }
}
