/*
 * Fills the snap-in's image lists and gives the image index of a handler's state. The first
 * GeneralImages images are the nodes' and actions' own; after them come the states' images, the
 * default set and then the contrast set, each in HandlerState order. The images are blank
 * placeholders.
 */
using System;
using System.Drawing;
using Microsoft.ManagementConsole;
using ZenroTo.Common.ControlSnapIn.BaseClasses;

namespace ZenroTo.Common.ControlSnapIn.Service
{
    public static class IconLoader
    {
        private const int GeneralImages = 14;

        private static readonly int StateImages = Enum.GetValues(typeof(HandlerBase.HandlerState)).Length;

        private static bool _contrast;

        public static void LoadImages(SnapIn snapIn)
        {
            for (int i = 0; i < GeneralImages + 2 * StateImages; i++)
            {
                snapIn.SmallImages.Add(new Bitmap(16, 16));
                snapIn.LargeImages.Add(new Bitmap(32, 32));
            }
        }

        /// <summary>
        /// Переключение между обычной и контрастной схемой значков
        /// </summary>
        public static void ChangeScheme(bool contrast)
        {
            _contrast = contrast;
        }

        public static int GetHandlerIconId(HandlerBase.HandlerState state)
        {
            return GeneralImages + (_contrast ? StateImages : 0) + (int) state;
        }
    }

    /// <summary>
    /// Тип службы (комплекса)
    /// </summary>
    public enum TypeOfService
    {
        PKS
    }
}
