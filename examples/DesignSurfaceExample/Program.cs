using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.Robotics.Tps.Windows.Forms;

namespace DesignSurfaceExample
{
    /// <summary>
    /// Does the forms designer's part: a design surface loads a TpsForm, controls are dropped on it
    /// from toolbox items, and the surface's view is shown in a window.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            ServiceContainer services = new ServiceContainer();
            services.AddService(typeof(INameCreationService), new NameCreationService());
            DesignSurface surface = new DesignSurface(services);
            surface.BeginLoad(typeof(TpsForm));
            IDesignerHost host = (IDesignerHost)surface.GetService(typeof(IDesignerHost));
            TpsForm form = (TpsForm)host.RootComponent;
            form.Text = "Design surface";

            Drop(host, form, typeof(DRAVEVIO.Robotics.Tps.Windows.Forms.Button), new Point(10, 50)).Text = "Button";
            Drop(host, form, typeof(TpsLabel), new Point(170, 50)).Text = "TpsLabel";
            Drop(host, form, typeof(DRAVEVIO.Robotics.Tps.Windows.Forms.CheckBox), new Point(10, 130)).Text = "CheckBox";
            Drop(host, form, typeof(Graph), new Point(10, 180));
            Drop(host, form, typeof(DRAVEVIO.Robotics.Tps.Windows.Forms.ListView), new Point(330, 210));

            // The tab control gets its pages from its designer's verb, as a user would add them.
            Control tabControl = Drop(host, form, typeof(DRAVEVIO.Robotics.Tps.Windows.Forms.TabControl), new Point(330, 50));
            DesignerVerb addPage = host.GetDesigner(tabControl).Verbs[0];
            addPage.Invoke();
            addPage.Invoke();

            foreach (IComponent component in host.Container.Components)
            {
                Console.WriteLine("{0}: {1}", component.Site.Name, host.GetDesigner(component).GetType().FullName);
            }

            Form window = new Form();
            window.Text = "IxreLin design surface";
            window.ClientSize = new Size(660, 410);
            Control view = (Control)surface.View;
            view.Dock = DockStyle.Fill;
            window.Controls.Add(view);
            Application.Run(window);
        }

        /// <summary>
        /// Creates the control through the designer host, as the toolbox does, and puts it on the form.
        /// </summary>
        static Control Drop(IDesignerHost host, Control parent, Type type, Point location)
        {
            Control control = (Control)host.CreateComponent(type);
            control.Location = location;
            parent.Controls.Add(control);
            return control;
        }
    }

    /// <summary>
    /// Names new components after their type, as the forms designer does: button1, button2, ...
    /// </summary>
    class NameCreationService : INameCreationService
    {
        public string CreateName(IContainer container, Type dataType)
        {
            string prefix = char.ToLower(dataType.Name[0]) + dataType.Name.Substring(1);
            int i = 1;
            while (container.Components[prefix + i] != null)
            {
                i++;
            }
            return prefix + i;
        }

        public bool IsValidName(string name)
        {
            return name.Length > 0;
        }

        public void ValidateName(string name)
        {
        }
    }
}
