// Does the host's part: loads an effect DLL, shows what the host would show, and renders an image.
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;

namespace MetallizeHost
{
    public static class Program
    {
        /// <summary>
        /// args[0] is the effect DLL; with more than two arguments, args[1] is the input image,
        /// args[2] the output path and any further arguments are name=value settings. Every
        /// exported, non-abstract PropertyBasedEffect type is created with its parameterless
        /// constructor, described, and rendered when paths are given. Returns 1 as soon as a
        /// setting is rejected, otherwise 0; other failures propagate as exceptions.
        /// </summary>
        public static int Main(string[] args)
        {
            foreach (Type type in Assembly.LoadFrom(args[0]).GetExportedTypes())
            {
                // Abstract types are skipped because Activator.CreateInstance cannot create them.
                if (type.IsAbstract || !typeof(PropertyBasedEffect).IsAssignableFrom(type)) continue;
                PropertyBasedEffect effect = (PropertyBasedEffect)Activator.CreateInstance(type);
                Console.WriteLine("Menu: {0} > {1} ({2}x{3} icon)", effect.SubMenuName, effect.Name, effect.Image.Width, effect.Image.Height);

                // The plug-in information comes from a separate type named in the effect class's
                // PluginSupportInfoAttribute, created here like the effect itself.
                PluginSupportInfoAttribute attribute = (PluginSupportInfoAttribute)Attribute.GetCustomAttribute(type, typeof(PluginSupportInfoAttribute));
                IPluginSupportInfo info = (IPluginSupportInfo)Activator.CreateInstance(attribute.PluginSupportInfoType);
                Console.WriteLine("Info: {0}; {1} {2} by {3}, {4}, {5}", attribute.DisplayName, info.DisplayName, info.Version, info.Author, info.Copyright, info.WebsiteUri);

                // This one collection feeds both the dialog description and Render, so the
                // settings applied in Render are the ones the config token carries.
                PropertyCollection props = effect.CreatePropertyCollection();
                Console.WriteLine("Dialog: {0}", effect.CreateWindowProperties()[ControlInfoPropertyNames.WindowTitle].Value);
                foreach (PropertyControlInfo control in effect.CreateConfigUI(props).Controls)
                {
                    // The description stands in for an empty caption.
                    object caption = control.ControlValues[ControlInfoPropertyNames.DisplayName];
                    Console.Write("  {0} [{1}]", (string)caption == "" ? control.ControlValues[ControlInfoPropertyNames.Description] : caption, control.Property.Name);
                    Int32Property number = control.Property as Int32Property;
                    // Only Int32Property controls print a range; choice lists come from
                    // ValueDisplayNames, which stay empty for other controls.
                    if (number != null) Console.Write(" {0}..{1}", number.MinValue, number.MaxValue);
                    foreach (var choice in control.ValueDisplayNames)
                    {
                        Console.Write(" {0}={1}", choice.Key, choice.Value);
                    }
                    Console.WriteLine(", default {0}", control.Property.DefaultValue);
                }

                if (args.Length > 2 && !Render(effect, props, args)) return 1;
            }
            return 0;
        }

        // Sets the named properties, renders IN.png one row a call in parallel, and writes OUT.png.
        private static bool Render(PropertyBasedEffect effect, PropertyCollection props, string[] args)
        {
            for (int i = 3; i < args.Length; i++)
            {
                // A setting without '=' leaves pair with one element, so pair[1] throws
                // IndexOutOfRangeException, which the catch reports like any other bad setting;
                // any text after a second '=' is dropped.
                string[] pair = args[i].Split('=');
                Property property = props[pair[0]];
                try
                {
                    if (property == null) throw new ArgumentException("no such property");
                    StaticListChoiceProperty list = property as StaticListChoiceProperty;
                    // Choices are matched by ToString, so an enum member is named as written, such
                    // as Amount4Option1, and no match gives null, which the setter rejects; other
                    // values are converted to the default's type, so "90" becomes int 90, and
                    // format or range errors raise SystemExceptions.
                    property.Value = list != null
                        ? Array.Find(list.ValueChoices, c => c.ToString() == pair[1])
                        : Convert.ChangeType(pair[1], property.DefaultValue.GetType());
                }
                catch (SystemException e)
                {
                    Console.Error.WriteLine("{0}: {1}", args[i], e.Message);
                    return false;
                }
            }

            Bitmap image = new Bitmap(args[1]);
            Surface src = new Surface(image.Width, image.Height);
            Surface dst = new Surface(image.Width, image.Height);
            Rectangle[] rows = new Rectangle[image.Height];
            for (int y = 0; y < image.Height; y++)
            {
                rows[y] = new Rectangle(0, y, image.Width, 1);
                for (int x = 0; x < image.Width; x++)
                {
                    Color c = image.GetPixel(x, y);
                    src[x, y] = new ColorBgra { B = c.B, G = c.G, R = c.R, A = c.A };
                }
            }

            // dst starts all zero, which is transparent black, until the effect writes to it.
            effect.SetRenderInfo(new PropertyBasedEffectConfigToken(props), new RenderArgs(dst), new RenderArgs(src));
            // Each call renders only the row rows[y], and calls may run at the same time on
            // different threads.
            Parallel.For(0, rows.Length, y => effect.Render(rows, y, 1));

            Bitmap result = new Bitmap(image.Width, image.Height);
            for (int y = 0; y < image.Height; y++)
            {
                for (int x = 0; x < image.Width; x++)
                {
                    ColorBgra p = dst[x, y];
                    result.SetPixel(x, y, Color.FromArgb(p.A, p.R, p.G, p.B));
                }
            }
            // Bitmap.Save with only a path writes this new bitmap as PNG, whatever the extension.
            result.Save(args[2]);
            return true;
        }
    }
}
