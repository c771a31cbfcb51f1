/*
 * Gives a Paint.NET image a metallic, banded look by passing brightness or colour values through a
 * sine wave. OnSetRenderInfo copies the dialog settings into four fields. OnRender then calls
 * Render for each rectangle it is given. Render reads each source pixel, rewrites it in one of
 * three ways and stores it in the destination surface. Which way depends on the Grayscale and
 * ColorMode settings. Alpha is never changed, so transparency passes through unchanged.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

namespace MetallizeEffect
{
    public class PluginSupportInfo : IPluginSupportInfo
    {
        public string Author
        {
            get
            {
                return "Plugin Author";
            }
        }

        public string Copyright
        {
            get
            {
                // Reads the first AssemblyCopyrightAttribute on the assembly. The index needs that
                // attribute to be declared, because an empty array would throw here.
                return ((AssemblyCopyrightAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0]).Copyright;
            }
        }

        public string DisplayName
        {
            get
            {
                return ((AssemblyProductAttribute)this.GetType().Assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product;
            }
        }

        public Version Version
        {
            get
            {
                return this.GetType().Assembly.GetName().Version;
            }
        }

        public Uri WebsiteUri
        {
            get
            {
                return new Uri("http://plugins.example/");
            }
        }
    }

    [PluginSupportInfo(typeof(PluginSupportInfo), DisplayName = "Metallize")]
    public class MetallizeEffectPlugin : PropertyBasedEffect
    {
        public static string StaticName
        {
            get
            {
                return "Metallize (Металлический)";
            }
        }

        public static Image StaticIcon
        {
            get
            {
                // Builds a new Bitmap from the embedded resource "metal.png", found by this type's
                // namespace, each time the property is read.
                return new Bitmap(typeof(MetallizeEffectPlugin), "metal.png");
            }
        }

        /// <summary>
        /// Keys that link each property in OnCreatePropertyCollection to its dialog control and to
        /// the value read back in OnSetRenderInfo.
        /// </summary>
        public enum PropertyNames
        {
            Amount1,
            Amount2,
            Amount3,
            Amount4
        }

        /// <summary>
        /// The position of each member is what Render tests through ColorMode, so the order
        /// matters.
        /// </summary>
        public enum Amount4Options
        {
            Amount4Option1,
            Amount4Option2
        }

        /// <summary>
        /// Places the effect under the "Color" submenu, and the Configurable flag makes the host
        /// open the settings dialog.
        /// </summary>
        public MetallizeEffectPlugin()
            : base(StaticName, StaticIcon, "Color", EffectFlags.Configurable)
        {
        }

        /// <summary>
        /// These are only starting values. OnSetRenderInfo replaces all four before any rendering,
        /// and Render reads only these fields.
        /// </summary>
        private int StartAngle = 0;
        private int EffectType = 2; 
        private bool Grayscale = true; 
        private byte ColorMode = 1; 

        protected override PropertyCollection OnCreatePropertyCollection()
        {
            List<Property> props = new List<Property>();
            // Start angle in degrees, 0 to 360, default 0. Render turns it into a phase shift of
            // the sine wave.
            props.Add(new Int32Property(PropertyNames.Amount1, 0, 0, 360));
            // Effect type 0 to 3, default 2. Render maps it to the wave divisor g.
            props.Add(new Int32Property(PropertyNames.Amount2, 2, 0, 3));
            props.Add(new BooleanProperty(PropertyNames.Amount3, true));
            // The default choice is index 0, which is brightness mode.
            props.Add(StaticListChoiceProperty.CreateForEnum<Amount4Options>(PropertyNames.Amount4, 0, false));
            return new PropertyCollection(props);
        }

        protected override ControlInfo OnCreateConfigUI(PropertyCollection props)
        {
            ControlInfo configUI = PropertyBasedEffect.CreateDefaultConfigUI(props);

            configUI.SetPropertyControlValue(PropertyNames.Amount1, ControlInfoPropertyNames.DisplayName, "Начальный угол");
            configUI.SetPropertyControlValue(PropertyNames.Amount2, ControlInfoPropertyNames.DisplayName, "Тип эффекта");
            // The empty display name leaves the description text as the checkbox's only visible
            // label.
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.DisplayName, String.Empty);
            configUI.SetPropertyControlValue(PropertyNames.Amount3, ControlInfoPropertyNames.Description, "Оттенки серого");

            PropertyControlInfo Amount4Control = configUI.FindControlForPropertyName(PropertyNames.Amount4);
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option1, "Яркость"); // Не менять ключевые значения Option, иначе появится ошибка в программе
            Amount4Control.SetValueDisplayName(Amount4Options.Amount4Option2, "Цвета - RGB");
            configUI.SetPropertyControlValue(PropertyNames.Amount4, ControlInfoPropertyNames.DisplayName, "Изменять");

            return configUI;
        }

        protected override void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken,
            RenderArgs dstArgs, RenderArgs srcArgs)
        {
            StartAngle = newToken.GetProperty<Int32Property>(PropertyNames.Amount1).Value;
            EffectType = newToken.GetProperty<Int32Property>(PropertyNames.Amount2).Value;
            Grayscale = newToken.GetProperty<BooleanProperty>(PropertyNames.Amount3).Value;
            // The choice value is the enum member, so its index becomes ColorMode: 0 is brightness,
            // 1 is RGB. The render branches test these numbers, so reordering Amount4Options
            // changes which mode runs.
            ColorMode = (byte)(int)newToken.GetProperty<StaticListChoiceProperty>(PropertyNames.Amount4).Value;

            // The base call comes after the fields are set, so all current values are stored
            // before rendering begins.
            base.OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        protected override void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
            // Change the effect's window title.
            props[ControlInfoPropertyNames.WindowTitle].Value = "Metallize v1.2 (Металлический)";
            base.OnCustomizeConfigUIWindowProperties(props);
        }

        protected override void OnRender(Rectangle[] rois, int startIndex, int length)
        {
            // With no rectangles there is nothing to draw, so the loop is skipped.
            if (length == 0) return;
            for (int i = startIndex; i < startIndex + length; ++i)
            {
                Render(DstArgs.Surface, SrcArgs.Surface, rois[i]);
            }
        }

        // Сердце эффекта Metallize ____________________________________________________________________________________________________________

        private void Render(Surface dst, Surface src, Rectangle rect)
        {
            EnvironmentParameters.GetSelection(src.Bounds);

            // Every byte cast below is kept in range by the clamps or by the sine output, which
            // lies between 0 and 254.
            unchecked
            {
                ColorBgra pixel;

                // Right and Bottom are exclusive, so the loops cover exactly the pixels inside
                // rect.
                for (int y = rect.Top; y < rect.Bottom; y++)
                {
                    for (int x = rect.Left; x < rect.Right; x++)
                    {
                        // ColorBgra is a struct, so pixel is a copy. Changing it does not touch
                        // the source, and its alpha is carried into dst unchanged.
                        pixel = src[x, y];

                        double g = 0d; // Значит: double g = 0;
                        // The divisor sets the wave length. The sine argument grows by π/g per
                        // brightness step, so over 0–255 the output makes 255/g half-waves: g =
                        // 255 gives 1, 85 gives 3, 51 gives 5, 42.5 gives 6. EffectType is limited to
                        // 0–3, so g is never left at 0.
                        if (EffectType == 0) { g = 255d; }
                        if (EffectType == 1) { g = 85d; }
                        if (EffectType == 2) { g = 51d; }
                        if (EffectType == 3) { g = 42.5; }

                        // Черно-белый эффект (только оттенки серого)
                        if (Grayscale == true)
                        {
                            // Вычислить оттенки серого 
                            int m = 299 * pixel.R;
                            int n = 587 * pixel.G;
                            int q = 114 * pixel.B;
                            // The weights add up to 1000, so d is a 0 to 255 brightness rounded
                            // down. For example, (200,100,50) gives 59800+58700+5700 = 124200,
                            // which becomes 124.
                            int d = (m + n + q) / 1000;
                            pixel.R = (byte)d;
                            pixel.G = (byte)d;
                            pixel.B = (byte)d;

                            // Metal-эффект для черно-белого фона
                            double p = Math.PI / g * d + (Math.PI * StartAngle / 180d) - Math.PI/2; // вычислить p

                            // With g = 51 and angle 0: d = 0 gives p = −π/2 and e = −1, so the
                            // output is 0; d = 51 gives e = 1, so the output is 254; d = 102
                            // brings it back to 0.
                            double e = Math.Sin(p); // Вычислить e - эта цифра указывает на выбранный оттенок метала
                            // The grey values written just above are overwritten here. Only d
                            // reaches the output, through the sine wave.
                            pixel.R = (byte)(127d * e + 127d);
                            pixel.G = (byte)(127d * e + 127d);
                            pixel.B = (byte)(127d * e + 127d);
                        }

                        // Цветной эффект (На это должно быть: Grayscale == false)
                        if (Grayscale == false && ColorMode == 0)
                        {
                        // This branch moves the pixel's brightness onto the wave but keeps its
                        // hue. It finds the same weighted brightness d and then adds one shared
                        // offset to every channel.
                        int m = 299 * pixel.R;
                        int n = 587 * pixel.G;
                        int q = 114 * pixel.B;
                        int d = (m + n + q) / 1000;

                        // Metal-эффект для цветного фона
                        double p = Math.PI / g * d + (Math.PI * StartAngle / 180d) - Math.PI/2; // вычислить p

                        double e = Math.Sin(p);
                        // k is the wave value minus the current brightness. Adding it to each
                        // channel shifts the pixel's brightness to the wave value while the gaps
                        // between channels stay the same.
                        double k = 127d * e + 127d - d;

                        // Фон должен иметь цвета от 0 до 255 и не иметь промежуточных оттенков и дробных чисел

                        m = (int)(pixel.R + k);
                        n = (int)(pixel.G + k);
                        q = (int)(pixel.B + k);
                        if (m > 255) { m = 255; }
                        if (m < 0) { m = 0; }
                        if (n > 255) { n = 255; }
                        if (n < 0) { n = 0; }
                        if (q > 255) { q = 255; }
                        if (q < 0) { q = 0; }
                        pixel.R = (byte)m;
                        pixel.G = (byte)n;
                        pixel.B = (byte)q;
                        }
                        
                        // Индивидуальный цветной эффект (На это должно быть: Grayscale == false)
                        if (Grayscale == false && ColorMode == 1) 
                        {
                            // Here each channel is sent through the wave on its own, in place of
                            // d. Channels with different values can land on different parts of the
                            // curve, so the hue can change as well as the brightness.
                            int m = pixel.R;
                            int n = pixel.G;
                            int q = pixel.B;

                            // Вычислить метал-эффект для каждого цвета
                            double i1 = Math.PI / g * m + (Math.PI * StartAngle / 180d) - Math.PI/2;
                            double i2 = Math.PI / g * n + (Math.PI * StartAngle / 180d) - Math.PI / 2;
                            double i3 = Math.PI / g * q + (Math.PI * StartAngle / 180d) - Math.PI / 2;
                            
                            // Each sine uses the same g and start angle, so equal channel values
                            // always give equal results.
                            double e1 = Math.Sin(i1);
                            double e2 = Math.Sin(i2);
                            double e3 = Math.Sin(i3);

                            // Вычислить метал-эффект каждого фона
                            pixel.R = (byte)(127d * e1 + 127d);
                            pixel.G = (byte)(127d * e2 + 127d);
                            pixel.B = (byte)(127d * e3 + 127d);
                        }// Конец if(Grayscale == false && ColorMode == 1)

                        // Сделать результат доступным для PDN
                        dst[x, y] = pixel;

                    }// end for x
                }// end for y

            }// конец unchecked

        }// конец Render

      }// конец plugin

} // конец namespace
