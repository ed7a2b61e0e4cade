/*
 * Converts every .heic file in the working directory to JPG or PNG through Magick.NET. Main asks
 * for the target extension and then for 'start'. StartProcessing walks the files, and
 * ProcessingConversion reads and writes each one. All three share rootPath, so input is read from
 * and output written to the same folder.
 */
using ImageMagick;
using System;
using System.IO;

namespace ConsoleApp1
{
    class Program
    {
        /// <summary>
        /// Captured once at startup; both the file search and every output path use it.
        /// </summary>
        static string rootPath = Directory.GetCurrentDirectory();

        static void Main(string[] args)
        {
            Console.WriteLine("Convert heic images to jpg in console application");

            //Get user input about extension

            string extension = "";
            while (extension != "jpg" || extension != "png")
            {
                Console.WriteLine("Please enter the extension you want to convert. png or jpg?");
                extension = Console.ReadLine();

                // The loop ends only through this break, so any other answer repeats the prompt.
                if(extension == "jpg" || extension == "png")
                {
                    break;
                }
            }

            string instruction = "";

            while(instruction != "start")
            {
                Console.WriteLine("Please enter 'start' to start processing conversion");
                instruction = Console.ReadLine();
                if (instruction == "start")
                {
                    // After this returns, instruction equals "start", so the loop ends and the
                    // program exits.
                    StartProcessing(extension);
                }
            }
        }

        // start processing converting images
        static void StartProcessing(string extension)
        {
            // Searches only the top level of rootPath; with no matches the completion message
            // prints at once.
            foreach (var filePath in Directory.GetFiles(rootPath, "*.heic"))
            {
                Console.WriteLine("Start Converting " + filePath + "...");
                Console.WriteLine("please do not close the window...");
                ProcessingConversion(filePath, extension);
            }
            Console.WriteLine("All heic images have been converted");
            Console.ReadLine();
        }

        /// Convert heic to chosen extension and save into folder
        static void ProcessingConversion(string filePath, string extension)
        {
            if (extension == "jpg")
            {
                try
                {
                    using (var image = new MagickImage(filePath))
                    {
                        // For example, photo.heic becomes photo.jpg in the same folder; the
                        // written format follows this extension.
                        string newPath = Path.Combine(rootPath, Path.GetFileNameWithoutExtension(filePath) + "." + extension);
                        image.Write(newPath);
                    }
                    Console.WriteLine("Conversion successed");
                }
                catch (Exception)
                {
                    // Any failure is reported and the foreach moves on to the next file.
                    Console.WriteLine("Conversion failed");
                }
            } else
            {
                if (extension == "png")
                {
                    try
                    {
                        using (var image = new MagickImage(filePath))
                        {
                            string newPath = Path.Combine(rootPath, Path.GetFileNameWithoutExtension(filePath) + "." + extension);
                            // Set before Transparent so pixels within 10% of white, not only pure
                            // white, turn transparent.
                            image.ColorFuzz = new Percentage(10);
                            image.Transparent(MagickColors.White);
                            image.Write(newPath);
                        }
                        Console.WriteLine("Conversion successed");
                    }
                    catch (Exception)
                    {
                        Console.WriteLine("Conversion failed");
                    }
                }
            }
        }
    }
}
