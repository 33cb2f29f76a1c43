/*
 * Runs the screenshot tool with a temporary data path and checks its camera sizes and target
 * visibility over time. It then reads the written icons back as RGBA pixels to check their colours
 * and transparency.
 */
using System.IO;
using StbImageSharp;
using UnityEngine;
using Xunit;

public class ScreenShootTests
{
    static byte[] Pixel(ImageResult _image, int _x, int _y)
    {
        // Four bytes per pixel, row by row: in a 32-wide image, (16,16) starts at (16*32+16)*4 =
        // 2112.
        int at = (_y * _image.Width + _x) * 4;
        return _image.Data[at..(at + 4)];
    }

    [Fact]
    public void GroupCaptureFramesEachTargetAndWritesItsIconWithTheDarkPixelsTransparent()
    {
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        string icons = Path.Combine(Application.dataPath, "ScreenShots", "Icon");
        ScreenShoot shoot = Scene.BuildShots();
        PlayerLoop.Run(3.1f);
        // The last argument is decimal places; each target is framed in turn while the others are
        // hidden.
        Assert.Equal(3, shoot.renderCamera.orthographicSize, 3);
        Assert.Equal(3, shoot.camera2.orthographicSize, 3);
        Assert.False(shoot.targets[1].gameObject.activeSelf);
        PlayerLoop.Run(2);
        Assert.Equal(6, shoot.renderCamera.orthographicSize, 3);
        Assert.False(shoot.targets[0].gameObject.activeSelf);

        ImageResult image = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(icons, "Cube.png")), ColorComponents.RedGreenBlueAlpha);
        Assert.Equal(new byte[] { 229, 76, 25, 255 }, Pixel(image, 16, 16));
        // The corner of the last row is fully transparent, while the centre stays opaque.
        Assert.Equal(new byte[] { 0, 0, 0, 0 }, Pixel(image, 0, 31));
        Assert.Equal(new byte[] { 5, 5, 76, 255 }, Pixel(image, 0, 0));
        Assert.True(File.Exists(Path.Combine(icons, "Bottle.png")));

        Scene.Menu("ScreenShoot", "Capture Single By Name");
        Assert.True(File.Exists(Path.Combine(icons, "Single.png")));
    }
}
