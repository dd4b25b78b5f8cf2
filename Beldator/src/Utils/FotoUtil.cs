/*
 * Takes one photo with the device camera through the media plugin and returns the captured file.
 * The plugin is initialised before its capability flags are read, and a missing camera or an
 * unsupported capture raises an exception.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;

namespace Beldator.Utils
{
    public static class FotoUtil
    {
        public static async Task<MediaFile> TirarFoto()
        {
            await CrossMedia.Current.Initialize();

            if (CrossMedia.Current.IsCameraAvailable == false || CrossMedia.Current.IsTakePhotoSupported == false)
            {
                throw new Exception("Dispositivo não suporta a captura de imagens");
            }

            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions()

            {
                AllowCropping = true,
                CompressionQuality = 80,
                SaveToAlbum = false
            });
            // A null file ends in an exception, so callers never receive null.
            if (file == null)
                throw new Exception("null");
            return file;
        }
    }
}
