using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.Robotics.Tps.IxreLin
{
  /// <summary>
  /// Dialog for wizard settings.
  /// </summary>
  public partial class UserInputForm : Form
  {
  /// <summary>title for image browser</summary>
  private const string OpenFileTitle = "Browse for images";
  /// <summary>image filter string for the image browser</summary>
  private const string OpenFileImagesFilter = "Image Files (*.bmp;*.gif;*.jpg)|*.bmp;*.gif;*.jpg|All files (*.*)|*.*";

    #region Constructor

    /// <summary>
    ///  Constructs and initializes the dialog.
    /// </summary>
    public UserInputForm() : base()
    {
      InitializeComponent();
      // Both example pictures share the same bounds. The Empty style is checked in the designer
      // before its CheckedChanged handler is attached, so no event fires, and this call hides the
      // form picture at startup.
      UpdateExampleImage();
    }
    #endregion Constructor

    #region Properties
    /// <summary>
    /// Gets the file name of the DRAVEVIO menu image as typed by the user
    /// </summary>
    /// <seealso cref="UserInputForm.TaskBarImageName"/>
    public string DRAVEVIOMenuImageName
    {
      get
      {
        return DRAVEVIOMenuImageTextBox.Text;
      }
    }

    /// <summary>
    /// Gets the file name of the task bar image as typed by the user
    /// </summary>
    /// <seealso cref="UserInputForm.DRAVEVIOMenuImageName"/>
    public string TaskBarImageName
    {
      get
      {
        return taskBarImageTextBox.Text;
      }
    }

    /// <summary>
    /// Gets or sets the SDK version text
    /// </summary>
    public string SDKVersion
    {
      get
      {
        return sdkVersionTextBox.Text;
      }
      set
      {
        sdkVersionTextBox.Text = value;
      }
    }
    
    /// <summary>
    /// Gets the start panel location as a string
    /// </summary>
    public string StartPanelLocation
    {
      get
      {
        // None is the fallback, returned when neither Left nor Right is checked.
        if(leftRadioButton.Checked)
        {
          return "StartPanelLocation.Left";
        }
        if(rightRadioButton.Checked)
        {
          return "StartPanelLocation.Right";
        }
        return "StartPanelLocation.None";
      }
    }

    /// <summary>
    /// Gets the base type as a string
    /// </summary>
    public string BaseType
    {
      get
      {
        // An Invisible view always gets TpsControl, whatever style is checked, because the style
        // group is disabled for it. Otherwise Empty gives TpsControl and Form gives TpsForm.
        if(invisibleRadioButton.Checked)
        {
          return "TpsControl";
        }
        else if(EmptyWindowProject)
        {
          return "TpsControl";
        }
        return "TpsForm";
      }
    }

    /// <summary>
    /// Gets the TPS view type as a string
    /// </summary>
    public string TpsViewType
    {
      get
      {
        // Dynamic is the fallback when neither Invisible nor Static is checked.
        if(invisibleRadioButton.Checked)
        {
          return "TpsViewType.Invisible";
        }
        else if(staticRadioButton.Checked)
        {
          return "TpsViewType.Static";
        }
        return "TpsViewType.Dynamic";
      }
    }

    /// <summary>
    /// Gets the startup type as a string
    /// </summary>
    public string StartupType
    {
      get
      {
        // Anything but Automatic yields Manual.
        if(automaticRadioButton.Checked)
        {
          return "TpsViewStartupTypes.Automatic";
        }
        return "TpsViewStartupTypes.Manual";
      }
    }

    /// <summary>
    /// Gets the application name as typed by the user
    /// </summary>
    public string ApplicationName
    {
      get
      {
        return captionTextBox.Text;
      }
    }

    /// <summary>
    /// Gets if the the selection style is set to empty window project
    /// </summary>
    private bool EmptyWindowProject
    {
      get
      {
        return emptyRadioButton.Checked;
      }
    }
    #endregion Properties

    #region Event handlers

    /// <summary>
    /// Called when the ok button is clicked
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event args</param>
    private void okButton_Click(object sender, EventArgs e)
    {
      // The OK button has no DialogResult set in the designer, so it is set here before closing.
      // Cancel also has one in the designer and is the form's CancelButton.
      DialogResult = DialogResult.OK;
      Close();
    }

    /// <summary>
    /// Called when the cancel button is clicked
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event args</param>
    private void cancelButton_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
      Close();
    }

    /// <summary>
    /// Called when the DRAVEVIO menu image browser button is clicked
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event args</param>
    private void DRAVEVIOMenuImageButton_Click(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Multiselect = false;
      openFileDialog.Filter = OpenFileImagesFilter;
      openFileDialog.Title = "Image Browser";
      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
        string foundPathAndFilename = openFileDialog.FileName;
        // Keep only the file name, so "C:\img\menu.png" becomes "menu.png". A name without a
        // backslash is used as is.
        if (foundPathAndFilename.LastIndexOf("\\") >= 0)
        {
          DRAVEVIOMenuImageTextBox.Text = foundPathAndFilename.Substring(foundPathAndFilename.LastIndexOf("\\") + 1);
        }
        else
        {
          DRAVEVIOMenuImageTextBox.Text = foundPathAndFilename;
        }
      }
      openFileDialog.Dispose();
    }

    /// <summary>
    /// Called when the taskbar image browser button is clicked
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event args</param>
    private void taskBarImageButton_Click(object sender, EventArgs e)
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();
      openFileDialog.Multiselect = false;
      openFileDialog.Filter = OpenFileImagesFilter;
      openFileDialog.Title = "Image Browser";
      if (openFileDialog.ShowDialog() == DialogResult.OK)
      {
        string foundPathAndFilename = openFileDialog.FileName;
        // Same file-name stripping as the menu image browser.
        if (foundPathAndFilename.LastIndexOf("\\") >= 0)
        {
          taskBarImageTextBox.Text = foundPathAndFilename.Substring(foundPathAndFilename.LastIndexOf("\\") + 1);
        }
        else
        {
          taskBarImageTextBox.Text = foundPathAndFilename;
        }
      }
      openFileDialog.Dispose();
    }

    /// <summary>
    /// Called when the style group is changed
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event args</param>
    private void style_CheckedChanged(object sender, EventArgs e)
    {
      UpdateExampleImage();
    }

    /// <summary>
    /// Called when the DRAVEVIO menu group is changed
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event args</param>
    private void DRAVEVIOMenu_CheckedChanged(object sender, EventArgs e)
    {
      // Disabling does not clear the text, so DRAVEVIOMenuImageName still returns the last name
      // while None is checked.
      DRAVEVIOMenuImageTextBox.Enabled = !noneRadioButton.Checked;
      DRAVEVIOMenuImageButton.Enabled = DRAVEVIOMenuImageTextBox.Enabled;
    }

    /// <summary>
    /// Called when the view type group is changed
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event args</param>
    private void Type_CheckedChanged(object sender, EventArgs e)
    {
      // An Invisible view has no taskbar image or style choice. Each Enabled copies the one before
      // it, so all three follow the Invisible button. The text is left unchanged.
      taskBarImageTextBox.Enabled = !invisibleRadioButton.Checked;
      taskBarImageButton.Enabled = taskBarImageTextBox.Enabled;
      styleGroupBox.Enabled = taskBarImageButton.Enabled;
    }
    #endregion Event handlers

    #region Private methods

    /// <summary>
    /// Updates the shown example image
    /// </summary>
    private void UpdateExampleImage()
    {
      // Exactly one picture is shown. Form shows the form example and the other style shows the
      // empty one.
      if (formRadioButton.Checked)
      {
        formExamplePictureBox.Show();
        emptyExamplePictureBox.Hide();
      }
      else
      {
        emptyExamplePictureBox.Show();
        formExamplePictureBox.Hide();
      }
    }
    #endregion Private methods
  }
}
