using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.IxreLin
{
  public partial class UserInputForm
  {
    private IContainer components;
    private Button okButton;
    private Label label1;
    private TextBox DRAVEVIOMenuImageTextBox;
    private RadioButton rightRadioButton;
    private RadioButton leftRadioButton;
    private PictureBox emptyExamplePictureBox;
    private GroupBox groupBox1;
    private TextBox taskBarImageTextBox;
    private Label label2;
    private Label label3;
    private TextBox sdkVersionTextBox;
    private RadioButton formRadioButton;
    private RadioButton emptyRadioButton;
    private GroupBox styleGroupBox;
    private Button DRAVEVIOMenuImageButton;
    private Button taskBarImageButton;
    private PictureBox formExamplePictureBox;
    private RadioButton dynamicRadioButton;
    private RadioButton staticRadioButton;
    private GroupBox groupBox4;
    private RadioButton automaticRadioButton;
    private RadioButton manualRadioButton;
    private TextBox captionTextBox;
    private Label label4;
    private GroupBox viewTypeGroupBox;
    private RadioButton noneRadioButton;
    private RadioButton invisibleRadioButton;
    private Button cancelButton;
    private ToolTip toolTip;

    /// <summary>
    /// Releases the resources used by the dialog
    /// </summary>
    /// <param name="disposing">true to release managed resources</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(UserInputForm));
      okButton = new Button();
      label1 = new Label();
      DRAVEVIOMenuImageTextBox = new TextBox();
      leftRadioButton = new RadioButton();
      rightRadioButton = new RadioButton();
      emptyExamplePictureBox = new PictureBox();
      groupBox1 = new GroupBox();
      noneRadioButton = new RadioButton();
      DRAVEVIOMenuImageButton = new Button();
      taskBarImageTextBox = new TextBox();
      label2 = new Label();
      label3 = new Label();
      sdkVersionTextBox = new TextBox();
      formRadioButton = new RadioButton();
      emptyRadioButton = new RadioButton();
      styleGroupBox = new GroupBox();
      taskBarImageButton = new Button();
      formExamplePictureBox = new PictureBox();
      dynamicRadioButton = new RadioButton();
      staticRadioButton = new RadioButton();
      groupBox4 = new GroupBox();
      automaticRadioButton = new RadioButton();
      manualRadioButton = new RadioButton();
      captionTextBox = new TextBox();
      label4 = new Label();
      viewTypeGroupBox = new GroupBox();
      invisibleRadioButton = new RadioButton();
      cancelButton = new Button();
      toolTip = new ToolTip(components);
      ((ISupportInitialize)emptyExamplePictureBox).BeginInit();
      groupBox1.SuspendLayout();
      styleGroupBox.SuspendLayout();
      ((ISupportInitialize)formExamplePictureBox).BeginInit();
      groupBox4.SuspendLayout();
      viewTypeGroupBox.SuspendLayout();
      SuspendLayout();
      // 
      // okButton
      // 
      okButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      okButton.Location = new Point(512, 352);
      okButton.Name = "okButton";
      okButton.Size = new Size(75, 23);
      okButton.TabIndex = 6;
      okButton.Text = "OK";
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += new EventHandler(okButton_Click);
      // 
      // label1
      // 
      label1.AutoSize = true;
      label1.Location = new Point(29, 56);
      label1.Name = "label1";
      label1.Size = new Size(88, 13);
      label1.TabIndex = 1;
      label1.Text = "DRAVEVIO menu image";
      // 
      // DRAVEVIOMenuImageTextBox
      // 
      DRAVEVIOMenuImageTextBox.Location = new Point(32, 72);
      DRAVEVIOMenuImageTextBox.Name = "DRAVEVIOMenuImageTextBox";
      DRAVEVIOMenuImageTextBox.Size = new Size(136, 20);
      DRAVEVIOMenuImageTextBox.TabIndex = 3;
      DRAVEVIOMenuImageTextBox.Text = "tpu-Operator32.png";
      // 
      // leftRadioButton
      // 
      leftRadioButton.AutoSize = true;
      leftRadioButton.Checked = true;
      leftRadioButton.Location = new Point(30, 18);
      leftRadioButton.Name = "leftRadioButton";
      leftRadioButton.Size = new Size(43, 17);
      leftRadioButton.TabIndex = 0;
      leftRadioButton.TabStop = true;
      leftRadioButton.Text = "Left";
      toolTip.SetToolTip(leftRadioButton, "Left\r\nVisible to the left in the DRAVEVIO menu.");
      leftRadioButton.UseVisualStyleBackColor = true;
      leftRadioButton.CheckedChanged += new EventHandler(DRAVEVIOMenu_CheckedChanged);
      // 
      // rightRadioButton
      // 
      rightRadioButton.AutoSize = true;
      rightRadioButton.Location = new Point(135, 18);
      rightRadioButton.Name = "rightRadioButton";
      rightRadioButton.Size = new Size(50, 17);
      rightRadioButton.TabIndex = 1;
      rightRadioButton.Text = "Right";
      toolTip.SetToolTip(rightRadioButton, "Right\r\nVisible to the right in the DRAVEVIO menu.");
      rightRadioButton.UseVisualStyleBackColor = true;
      rightRadioButton.CheckedChanged += new EventHandler(DRAVEVIOMenu_CheckedChanged);
      // 
      // emptyExamplePictureBox
      // 
      emptyExamplePictureBox.BackgroundImageLayout = ImageLayout.Zoom;
      emptyExamplePictureBox.Image = (Image)resources.GetObject("emptyExamplePictureBox.Image");
      emptyExamplePictureBox.Location = new Point(16, 96);
      emptyExamplePictureBox.Name = "emptyExamplePictureBox";
      emptyExamplePictureBox.Size = new Size(320, 240);
      emptyExamplePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
      emptyExamplePictureBox.TabIndex = 4;
      emptyExamplePictureBox.TabStop = false;
      // 
      // groupBox1
      // 
      groupBox1.Controls.Add(noneRadioButton);
      groupBox1.Controls.Add(rightRadioButton);
      groupBox1.Controls.Add(leftRadioButton);
      groupBox1.Controls.Add(DRAVEVIOMenuImageTextBox);
      groupBox1.Controls.Add(label1);
      groupBox1.Controls.Add(DRAVEVIOMenuImageButton);
      groupBox1.Location = new Point(352, 184);
      groupBox1.Name = "groupBox1";
      groupBox1.Size = new Size(315, 104);
      groupBox1.TabIndex = 4;
      groupBox1.TabStop = false;
      groupBox1.Text = "DRAVEVIO Menu";
      // 
      // noneRadioButton
      // 
      noneRadioButton.AutoSize = true;
      noneRadioButton.Location = new Point(247, 18);
      noneRadioButton.Name = "noneRadioButton";
      noneRadioButton.Size = new Size(51, 17);
      noneRadioButton.TabIndex = 2;
      noneRadioButton.Text = "None";
      toolTip.SetToolTip(noneRadioButton, "None\r\nNot visible in the DRAVEVIO menu.");
      noneRadioButton.UseVisualStyleBackColor = true;
      noneRadioButton.CheckedChanged += new EventHandler(DRAVEVIOMenu_CheckedChanged);
      // 
      // DRAVEVIOMenuImageButton
      // 
      DRAVEVIOMenuImageButton.Location = new Point(176, 72);
      DRAVEVIOMenuImageButton.Name = "DRAVEVIOMenuImageButton";
      DRAVEVIOMenuImageButton.Size = new Size(24, 20);
      DRAVEVIOMenuImageButton.TabIndex = 4;
      DRAVEVIOMenuImageButton.Text = "...";
      DRAVEVIOMenuImageButton.TextAlign = ContentAlignment.TopLeft;
      DRAVEVIOMenuImageButton.UseVisualStyleBackColor = true;
      DRAVEVIOMenuImageButton.Click += new EventHandler(DRAVEVIOMenuImageButton_Click);
      // 
      // taskBarImageTextBox
      // 
      taskBarImageTextBox.Location = new Point(32, 72);
      taskBarImageTextBox.Name = "taskBarImageTextBox";
      taskBarImageTextBox.Size = new Size(136, 20);
      taskBarImageTextBox.TabIndex = 3;
      taskBarImageTextBox.Text = "tpu-Operator16.png";
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new Point(29, 57);
      label2.Name = "label2";
      label2.Size = new Size(77, 13);
      label2.TabIndex = 6;
      label2.Text = "Taskbar image";
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new Point(20, 55);
      label3.Name = "label3";
      label3.Size = new Size(67, 13);
      label3.TabIndex = 8;
      label3.Text = "SDK Version";
      // 
      // sdkVersionTextBox
      // 
      sdkVersionTextBox.Enabled = false;
      sdkVersionTextBox.Location = new Point(104, 48);
      sdkVersionTextBox.Name = "sdkVersionTextBox";
      sdkVersionTextBox.Size = new Size(234, 20);
      sdkVersionTextBox.TabIndex = 1;
      // 
      // formRadioButton
      // 
      formRadioButton.AutoSize = true;
      formRadioButton.Location = new Point(176, 19);
      formRadioButton.Name = "formRadioButton";
      formRadioButton.Size = new Size(48, 17);
      formRadioButton.TabIndex = 1;
      formRadioButton.Text = "Form";
      toolTip.SetToolTip(formRadioButton, "Form\r\nStart with a standard form.");
      formRadioButton.UseVisualStyleBackColor = true;
      formRadioButton.CheckedChanged += new EventHandler(style_CheckedChanged);
      // 
      // emptyRadioButton
      // 
      emptyRadioButton.AutoSize = true;
      emptyRadioButton.Checked = true;
      emptyRadioButton.Location = new Point(30, 19);
      emptyRadioButton.Name = "emptyRadioButton";
      emptyRadioButton.Size = new Size(54, 17);
      emptyRadioButton.TabIndex = 0;
      emptyRadioButton.TabStop = true;
      emptyRadioButton.Text = "Empty";
      toolTip.SetToolTip(emptyRadioButton, "Empty\r\nStart with an empty control.");
      emptyRadioButton.UseVisualStyleBackColor = true;
      emptyRadioButton.CheckedChanged += new EventHandler(style_CheckedChanged);
      // 
      // styleGroupBox
      // 
      styleGroupBox.Controls.Add(formRadioButton);
      styleGroupBox.Controls.Add(emptyRadioButton);
      styleGroupBox.Location = new Point(352, 128);
      styleGroupBox.Name = "styleGroupBox";
      styleGroupBox.Size = new Size(312, 43);
      styleGroupBox.TabIndex = 3;
      styleGroupBox.TabStop = false;
      styleGroupBox.Text = "Style";
      // 
      // taskBarImageButton
      // 
      taskBarImageButton.Location = new Point(176, 72);
      taskBarImageButton.Name = "taskBarImageButton";
      taskBarImageButton.Size = new Size(24, 20);
      taskBarImageButton.TabIndex = 4;
      taskBarImageButton.Text = "...";
      taskBarImageButton.TextAlign = ContentAlignment.TopLeft;
      taskBarImageButton.UseVisualStyleBackColor = true;
      taskBarImageButton.Click += new EventHandler(taskBarImageButton_Click);
      // 
      // formExamplePictureBox
      // 
      formExamplePictureBox.BackgroundImageLayout = ImageLayout.Stretch;
      formExamplePictureBox.Image = (Image)resources.GetObject("formExamplePictureBox.Image");
      formExamplePictureBox.InitialImage = null;
      formExamplePictureBox.Location = new Point(16, 96);
      formExamplePictureBox.Name = "formExamplePictureBox";
      formExamplePictureBox.Size = new Size(320, 240);
      formExamplePictureBox.SizeMode = PictureBoxSizeMode.Zoom;
      formExamplePictureBox.TabIndex = 13;
      formExamplePictureBox.TabStop = false;
      // 
      // dynamicRadioButton
      // 
      dynamicRadioButton.AutoSize = true;
      dynamicRadioButton.Location = new Point(133, 18);
      dynamicRadioButton.Name = "dynamicRadioButton";
      dynamicRadioButton.Size = new Size(66, 17);
      dynamicRadioButton.TabIndex = 1;
      dynamicRadioButton.Text = "Dynamic";
      toolTip.SetToolTip(dynamicRadioButton, "Dynamic\r\nMultiple instances can be started.");
      dynamicRadioButton.UseVisualStyleBackColor = true;
      dynamicRadioButton.CheckedChanged += new EventHandler(Type_CheckedChanged);
      // 
      // staticRadioButton
      // 
      staticRadioButton.AutoSize = true;
      staticRadioButton.Checked = true;
      staticRadioButton.Location = new Point(32, 18);
      staticRadioButton.Name = "staticRadioButton";
      staticRadioButton.Size = new Size(52, 17);
      staticRadioButton.TabIndex = 0;
      staticRadioButton.TabStop = true;
      staticRadioButton.Text = "Static";
      toolTip.SetToolTip(staticRadioButton, "Static\r\nOnly one instance of the application can be started.");
      staticRadioButton.UseVisualStyleBackColor = true;
      staticRadioButton.CheckedChanged += new EventHandler(Type_CheckedChanged);
      // 
      // groupBox4
      // 
      groupBox4.Controls.Add(automaticRadioButton);
      groupBox4.Controls.Add(manualRadioButton);
      groupBox4.Location = new Point(352, 296);
      groupBox4.Name = "groupBox4";
      groupBox4.Size = new Size(315, 43);
      groupBox4.TabIndex = 5;
      groupBox4.TabStop = false;
      groupBox4.Text = "Startup";
      // 
      // automaticRadioButton
      // 
      automaticRadioButton.AutoSize = true;
      automaticRadioButton.Location = new Point(176, 19);
      automaticRadioButton.Name = "automaticRadioButton";
      automaticRadioButton.Size = new Size(72, 17);
      automaticRadioButton.TabIndex = 1;
      automaticRadioButton.Text = "Automatic";
      toolTip.SetToolTip(automaticRadioButton, "Automatic\r\nThe application is started automatically at startup of the FlexPendant.");
      automaticRadioButton.UseVisualStyleBackColor = true;
      // 
      // manualRadioButton
      // 
      manualRadioButton.AutoSize = true;
      manualRadioButton.Checked = true;
      manualRadioButton.Location = new Point(30, 18);
      manualRadioButton.Name = "manualRadioButton";
      manualRadioButton.Size = new Size(60, 17);
      manualRadioButton.TabIndex = 0;
      manualRadioButton.TabStop = true;
      manualRadioButton.Text = "Manual";
      toolTip.SetToolTip(manualRadioButton, "Manual\r\nThe application is started from the DRAVEVIO menu, from RAPID, or by FlexPendant service, e.g. \"View on Operating Mode Change\".");
      manualRadioButton.UseVisualStyleBackColor = true;
      // 
      // captionTextBox
      // 
      captionTextBox.Location = new Point(104, 16);
      captionTextBox.Name = "captionTextBox";
      captionTextBox.Size = new Size(234, 20);
      captionTextBox.TabIndex = 0;
      captionTextBox.Text = "MyApplicationName";
      toolTip.SetToolTip(captionTextBox, "Text shown in DRAVEVIO menu and task bar.");
      // 
      // label4
      // 
      label4.AutoSize = true;
      label4.Location = new Point(20, 23);
      label4.Name = "label4";
      label4.Size = new Size(35, 13);
      label4.TabIndex = 16;
      label4.Text = "Name";
      // 
      // viewTypeGroupBox
      // 
      viewTypeGroupBox.Controls.Add(invisibleRadioButton);
      viewTypeGroupBox.Controls.Add(dynamicRadioButton);
      viewTypeGroupBox.Controls.Add(staticRadioButton);
      viewTypeGroupBox.Controls.Add(taskBarImageTextBox);
      viewTypeGroupBox.Controls.Add(label2);
      viewTypeGroupBox.Controls.Add(taskBarImageButton);
      viewTypeGroupBox.Location = new Point(352, 16);
      viewTypeGroupBox.Name = "viewTypeGroupBox";
      viewTypeGroupBox.Size = new Size(314, 104);
      viewTypeGroupBox.TabIndex = 2;
      viewTypeGroupBox.TabStop = false;
      viewTypeGroupBox.Text = "Type";
      // 
      // invisibleRadioButton
      // 
      invisibleRadioButton.AutoSize = true;
      invisibleRadioButton.Location = new Point(248, 18);
      invisibleRadioButton.Name = "invisibleRadioButton";
      invisibleRadioButton.Size = new Size(63, 17);
      invisibleRadioButton.TabIndex = 2;
      invisibleRadioButton.Text = "Invisible";
      toolTip.SetToolTip(invisibleRadioButton, "Invisible\r\nNormally an application without user interface.\r\nNot visible in task bar. Only one instance.\r\n");
      invisibleRadioButton.UseVisualStyleBackColor = true;
      invisibleRadioButton.CheckedChanged += new EventHandler(Type_CheckedChanged);
      // 
      // cancelButton
      // 
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      cancelButton.Location = new Point(592, 352);
      cancelButton.Name = "cancelButton";
      cancelButton.Size = new Size(75, 23);
      cancelButton.TabIndex = 7;
      cancelButton.Text = "Cancel";
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += new EventHandler(cancelButton_Click);
      // 
      // UserInputForm
      // 
      AcceptButton = okButton;
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = cancelButton;
      ClientSize = new Size(682, 386);
      Controls.Add(cancelButton);
      Controls.Add(viewTypeGroupBox);
      Controls.Add(captionTextBox);
      Controls.Add(formExamplePictureBox);
      Controls.Add(label4);
      Controls.Add(groupBox4);
      Controls.Add(styleGroupBox);
      Controls.Add(sdkVersionTextBox);
      Controls.Add(groupBox1);
      Controls.Add(label3);
      Controls.Add(emptyExamplePictureBox);
      Controls.Add(okButton);
      FormBorderStyle = FormBorderStyle.FixedSingle;
      Icon = (Icon)resources.GetObject("$this.Icon");
      MaximizeBox = false;
      Name = "UserInputForm";
      StartPosition = FormStartPosition.CenterScreen;
      Text = "FlexPendant SDK Project Wizard";
      ((ISupportInitialize)emptyExamplePictureBox).EndInit();
      groupBox1.ResumeLayout(false);
      groupBox1.PerformLayout();
      styleGroupBox.ResumeLayout(false);
      styleGroupBox.PerformLayout();
      ((ISupportInitialize)formExamplePictureBox).EndInit();
      groupBox4.ResumeLayout(false);
      groupBox4.PerformLayout();
      viewTypeGroupBox.ResumeLayout(false);
      viewTypeGroupBox.PerformLayout();
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
