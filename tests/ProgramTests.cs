/*
 * Runs the built console program as a child process in a new temp folder holding a HEIC fixture,
 * types its answers through standard input, then checks the printed text and opens the written
 * image to check its format, size and pixels. Both tests go through Run, which returns the folder
 * so the output file can be found.
 */
using ImageMagick;
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace ConsoleApp1.Tests
{
    public class ProgramTests
    {
        // Starts the built program in a fresh folder holding the fixture, as a user does,
        // types the answers and returns the folder and what the program printed.
        static (string folder, string output) Run(string answers, Action<string> prepare = null)
        {
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(AppContext.BaseDirectory, "photo.heic"), Path.Combine(folder, "photo.heic"));
            // Runs after the fixture copy and before start, so extra files it writes are there
            // when the program scans the folder.
            prepare?.Invoke(folder);

            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "ConsoleApp1.dll"))
            {
                WorkingDirectory = folder,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(start))
            {
                process.StandardInput.Write(answers);
                // Closing input ends the stream, so the program sees no further answers.
                process.StandardInput.Close();
                // Output is read fully before waiting; ReadToEnd returns once the program closes
                // its output.
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return (folder, output);
            }
        }

        [Fact]
        public void Jpg_IsWrittenBesideThePhoto()
        {
            var (folder, output) = Run("jpg\nstart\n\n");

            Assert.Contains("Conversion successed", output);
            using (var image = new MagickImage(Path.Combine(folder, "photo.jpg")))
            {
                Assert.Equal(MagickFormat.Jpeg, image.Format);
                Assert.Equal(64u, image.Width);
                Assert.Equal(48u, image.Height);
            }
        }

        [Fact]
        public void Png_MakesWhiteTransparent_AfterAWrongExtension_AndPastAnUnreadableFile()
        {
            // The first answer, gif, must be refused with a new prompt; the text-only bad.heic
            // must fail without stopping the rest.
            var (folder, output) = Run("gif\npng\nstart\n\n", f => File.WriteAllText(Path.Combine(f, "bad.heic"), "not an image"));

            Assert.Contains("png or jpg?\nPlease enter the extension", output);
            Assert.Contains("Conversion failed", output);
            Assert.Contains("All heic images have been converted", output);
            using (var image = new MagickImage(Path.Combine(folder, "photo.png")))
            using (var pixels = image.GetPixels())
            {
                Assert.Equal(MagickFormat.Png, image.Format);
                // Corner alpha 0 means fully transparent, while the center pixel must stay opaque
                // and mostly red.
                Assert.Equal(0, pixels.GetPixel(0, 0).ToColor().A);
                var middle = pixels.GetPixel(32, 24).ToColor();
                Assert.Equal(255, middle.A);
                Assert.True(middle.R > 200 && middle.G < 50 && middle.B < 50);
            }
        }
    }
}
