/*
 * Checks the Metallize effect through the same calls a host makes: its rendered pixels, its dialog
 * description, and its menu and plug-in information. Each render test builds a fresh effect and
 * sets properties by name on its collection. It then fills a one-pixel-wide source surface with
 * Orange, renders the chosen rows and reads the destination back. The dialog and menu tests read
 * the ControlInfo, the window properties and the attribute-named information type that the effect
 * supplies.
 */
using PaintDotNet;
using PaintDotNet.Effects;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;
using System;
using System.Drawing;
using Xunit;

namespace MetallizeEffect.Tests
{
    public class MetallizeTests
    {
        /// <summary>
        /// The alpha of 77 tells rendered pixels from untouched ones, which keep the surface's zero
        /// default.
        /// </summary>
        private static readonly ColorBgra Orange = new ColorBgra { R = 200, G = 100, B = 50, A = 77 };

        // Renders the rectangles from startIndex, for length, as a host does, with the named
        // properties set; every source pixel is Orange.
        private static Surface RenderRows(int rows, int startIndex, int length, params object[] settings)
        {
            MetallizeEffectPlugin effect = new MetallizeEffectPlugin();
            PropertyCollection props = effect.CreatePropertyCollection();
            for (int i = 0; i < settings.Length; i += 2)
            {
                // Settings come as name, value pairs, and each value needs the property's exact
                // type (int for Amount1 and Amount2, bool for Amount3, an enum member for
                // Amount4), because the Value setter rejects any other type.
                props[settings[i]].Value = settings[i + 1];
            }

            Surface src = new Surface(1, rows);
            Surface dst = new Surface(1, rows);
            Rectangle[] rois = new Rectangle[rows];
            for (int y = 0; y < rows; y++)
            {
                rois[y] = new Rectangle(0, y, 1, 1);
                src[0, y] = Orange;
            }
            effect.SetRenderInfo(new PropertyBasedEffectConfigToken(props), new RenderArgs(dst), new RenderArgs(src));
            // SetRenderInfo has to come first so the effect holds the token and both surfaces
            // before Render reads them.
            effect.Render(rois, startIndex, length);
            return dst;
        }

        private static int[] Render(params object[] settings)
        {
            // A single row and a single pixel, returned in R, G, B, A order.
            ColorBgra p = RenderRows(1, 0, 1, settings)[0, 0];
            return new int[] { p.R, p.G, p.B, p.A };
        }

        [Fact]
        public void GreyMetal()
        {
            Assert.Equal(new[] { 99, 99, 99, 77 }, Render("Amount3", true, "Amount1", 0, "Amount2", 2));
        }

        [Fact]
        public void ColourByBrightnessShiftsEveryChannelAndClamps()
        {
            object brightness = MetallizeEffectPlugin.Amount4Options.Amount4Option1;
            // All three results shift every channel by one amount and clamp to 0..255: defaults
            // give -25 (200, 100, 50 to 175, 75, 25); Amount1 180 with Amount2 3 gives -120, so G
            // and B clamp at 0; Amount1 90 with Amount2 0 gives +129, so R clamps at 255 while G
            // becomes 229 and B 179.
            Assert.Equal(new[] { 175, 75, 25, 77 }, Render("Amount3", false, "Amount4", brightness));
            Assert.Equal(new[] { 80, 0, 0, 77 }, Render("Amount3", false, "Amount4", brightness, "Amount1", 180, "Amount2", 3));
            Assert.Equal(new[] { 255, 229, 179, 77 }, Render("Amount3", false, "Amount4", brightness, "Amount1", 90, "Amount2", 0));
        }

        [Fact]
        public void ColourPerChannel()
        {
            // Here the channels move by different amounts (R down 197, B up 203), unlike the
            // single shift of the brightness mode.
            Assert.Equal(new[] { 3, 0, 253, 77 }, Render("Amount3", false, "Amount4", MetallizeEffectPlugin.Amount4Options.Amount4Option2));
        }

        [Fact]
        public void RendersOnlyTheRectanglesHandedToTheCall()
        {
            // Four rows, starting at index 1 for two rectangles, render rows 1 and 2 only; rows 0
            // and 3 keep alpha 0.
            Surface dst = RenderRows(4, 1, 2);
            Assert.Equal(0, dst[0, 0].A);
            Assert.Equal(77, dst[0, 2].A);
            Assert.Equal(0, dst[0, 3].A);
        }

        [Fact]
        public void DialogHasCaptionsChoicesTitleAndRanges()
        {
            MetallizeEffectPlugin effect = new MetallizeEffectPlugin();
            PropertyCollection props = effect.CreatePropertyCollection();
            ControlInfo ui = effect.CreateConfigUI(props);

            // The third control has an empty caption, and its description, checked next, is what a
            // host shows in its place.
            Assert.Equal(new object[] { "Начальный угол", "Тип эффекта", "", "Изменять" }, ui.Controls.ConvertAll(c => c.ControlValues[ControlInfoPropertyNames.DisplayName]));
            Assert.Equal("Оттенки серого", ui.Controls[2].ControlValues[ControlInfoPropertyNames.Description]);
            PropertyControlInfo mode = ui.Controls[3];
            Assert.Equal("Яркость", mode.ValueDisplayNames[MetallizeEffectPlugin.Amount4Options.Amount4Option1]);
            Assert.Equal("Цвета - RGB", mode.ValueDisplayNames[MetallizeEffectPlugin.Amount4Options.Amount4Option2]);
            // The title differs from the effect's Name, which the stub uses as the default title,
            // so the effect must set it in OnCustomizeConfigUIWindowProperties.
            Assert.Equal("Metallize v1.2 (Металлический)", effect.CreateWindowProperties()[ControlInfoPropertyNames.WindowTitle].Value);

            // Amount2 accepts 3 in an earlier test but not 4, and Amount1 accepts 180 but not 361;
            // Int32Property's Validate raises these exceptions.
            Assert.Throws<ArgumentOutOfRangeException>(() => props["Amount2"].Value = 4);
            Assert.Throws<ArgumentOutOfRangeException>(() => props["Amount1"].Value = 361);
        }

        [Fact]
        public void MenuEntryAndPluginInformation()
        {
            MetallizeEffectPlugin effect = new MetallizeEffectPlugin();
            Assert.Equal("Metallize (Металлический)", effect.Name);
            Assert.Equal("Color", effect.SubMenuName);
            Assert.Equal(EffectFlags.Configurable, effect.Flags);
            Assert.Equal(16, effect.Image.Width);

            // Without the attribute, GetCustomAttribute would give null and the next line would
            // fail.
            PluginSupportInfoAttribute attribute = (PluginSupportInfoAttribute)Attribute.GetCustomAttribute(typeof(MetallizeEffectPlugin), typeof(PluginSupportInfoAttribute));
            IPluginSupportInfo info = (IPluginSupportInfo)Activator.CreateInstance(attribute.PluginSupportInfoType);
            Assert.Equal("Copyright © Plugin Author", info.Copyright);
            Assert.Equal("Metallize", info.DisplayName);
            Assert.Equal(new Version(1, 2, 0, 0), info.Version);
        }
    }
}
