// Stand-in for the host's effect API: the effect base classes and the calls a host makes on them.
using System;
using System.Drawing;
using PaintDotNet.IndirectUI;
using PaintDotNet.PropertySystem;

namespace PaintDotNet.Effects
{
    [Flags]
    public enum EffectFlags
    {
        Configurable = 1
    }

    public class EffectEnvironmentParameters
    {
        // The selection within the bounds; here the selection is always the whole image.
        public Rectangle GetSelection(Rectangle boundingRectangle)
        {
            return boundingRectangle;
        }
    }

    public abstract class Effect
    {
        protected Effect(string name, Image image, string subMenuName, EffectFlags flags)
        {
            Name = name;
            Image = image;
            SubMenuName = subMenuName;
            Flags = flags;
            EnvironmentParameters = new EffectEnvironmentParameters();
        }

        public string Name { get; }
        public Image Image { get; }
        public string SubMenuName { get; }
        public EffectFlags Flags { get; }
        public EffectEnvironmentParameters EnvironmentParameters { get; }
        public RenderArgs DstArgs { get; protected set; }
        public RenderArgs SrcArgs { get; protected set; }
    }

    public class PropertyBasedEffectConfigToken
    {
        private readonly PropertyCollection props;

        public PropertyBasedEffectConfigToken(PropertyCollection props)
        {
            this.props = props;
        }

        public T GetProperty<T>(object propertyName)
            where T : Property
        {
            return (T)props[propertyName];
        }
    }

    public abstract class PropertyBasedEffect : Effect
    {
        protected PropertyBasedEffect(string name, Image image, string subMenuName, EffectFlags flags)
            : base(name, image, subMenuName, flags)
        {
        }

        public static ControlInfo CreateDefaultConfigUI(PropertyCollection props)
        {
            return new ControlInfo(props);
        }

        // The host's calls, each handing on to its overridable.

        public PropertyCollection CreatePropertyCollection()
        {
            return OnCreatePropertyCollection();
        }

        public ControlInfo CreateConfigUI(PropertyCollection props)
        {
            return OnCreateConfigUI(props);
        }

        /// <summary>
        /// Here the window properties hold only the title, set to the effect's Name; Paint.NET's
        /// collection also carries further window settings that an effect can change.
        /// </summary>
        public PropertyCollection CreateWindowProperties()
        {
            PropertyCollection props = new PropertyCollection(new[] { new Property(ControlInfoPropertyNames.WindowTitle, Name) });
            OnCustomizeConfigUIWindowProperties(props);
            return props;
        }

        public void SetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            OnSetRenderInfo(newToken, dstArgs, srcArgs);
        }

        public void Render(Rectangle[] rois, int startIndex, int length)
        {
            OnRender(rois, startIndex, length);
        }

        protected abstract PropertyCollection OnCreatePropertyCollection();

        protected abstract ControlInfo OnCreateConfigUI(PropertyCollection props);

        protected virtual void OnCustomizeConfigUIWindowProperties(PropertyCollection props)
        {
        }

        protected virtual void OnSetRenderInfo(PropertyBasedEffectConfigToken newToken, RenderArgs dstArgs, RenderArgs srcArgs)
        {
            DstArgs = dstArgs;
            SrcArgs = srcArgs;
        }

        protected abstract void OnRender(Rectangle[] rois, int startIndex, int length);
    }
}
