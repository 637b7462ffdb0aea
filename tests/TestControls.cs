using System;
using System.Drawing;
using System.Reflection;
using DRAVEVIO.Robotics.Tps.Windows.Forms;
using Forms = System.Windows.Forms;

namespace DRAVEVIO.Tests
{
  /// <summary>What the controls' tests share: their non-public members and their look.</summary>
  internal static class TestControls
  {
    /// <summary>Calls the control's own (also protected) method that takes the arguments.</summary>
    internal static void Call(object target, string method, params object[] arguments)
    {
      Type[] types = Array.ConvertAll(arguments, a => a.GetType());
      for (Type t = target.GetType(); t != null; t = t.BaseType)
      {
        MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly,
          null, types, null);
        if (m != null)
        {
          m.Invoke(target, arguments);
          return;
        }
      }
      throw new MissingMethodException(method);
    }

    internal static object Field(object target, string name)
    {
      for (Type t = target.GetType(); t != null; t = t.BaseType)
      {
        FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
        if (f != null)
          return f.GetValue(target);
      }
      throw new MissingFieldException(name);
    }

    /// <summary>A tap: press and release at x, y, as the control's mouse handlers take them.</summary>
    internal static void Tap(Forms.Control control, int x, int y)
    {
      Forms.MouseEventArgs e = new Forms.MouseEventArgs(Forms.MouseButtons.Left, 1, x, y, 0);
      Call(control, "OnMouseDown", e);
      Call(control, "OnMouseUp", e);
      Forms.Application.DoEvents();
    }

    /// <summary>Shows the view, 640 by 480, on a window of that size.</summary>
    internal static Forms.Form Show(TpsForm view)
    {
      Forms.Form window = new Forms.Form();
      window.ClientSize = new Size(640, 480);
      view.Size = new Size(640, 480);
      view.ShowMe(window);
      window.Show();
      Forms.Application.DoEvents();
      return window;
    }

    internal static Bitmap Draw(Forms.Control control)
    {
      Bitmap bitmap = new Bitmap(control.Width, control.Height);
      control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
      return bitmap;
    }
  }
}
