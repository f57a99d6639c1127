/*
 * Deletes .zip files from game package folders on the drive holding the working directory. Main
 * builds a Repair, whose constructor does all the work: it resolves the drive root, stops if that
 * root matches C:\, waits for a key, fills allDir by a recursive walk, then scans that list. Only
 * folders under a GameBox segment followed by a 4–8 digit name are searched, and only their direct
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace GamePackageDele
{
    class Program
    {
        static void Main(string[] args)
        {
            new Repair();
            // Keeps the console window open after the scan.
            while (true) { 
                Console.ReadKey();
            }

        }
    }

    class Repair
    {
        private bool winState = true;

        private List<string> allDir = new List<string>();

        public Repair()
        {
            string dirPath = System.Environment.CurrentDirectory + Path.DirectorySeparatorChar;
            // For example, D:\Games\Tool\ becomes D:\, so the whole drive is walked.
            dirPath = Directory.GetDirectoryRoot(dirPath);
            // The pattern matches the literal text C:\ and is case-sensitive.
            if (Regex.IsMatch(dirPath, "C:\\\\"))
            {
                Console.WriteLine("C盘无效，请重新设置目录地址");
                return;
            }
            ConsoleColor cl = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine("  查找游戏路径{0}", dirPath);
            Console.WriteLine();
            Console.WriteLine("  按回车键继续");
            Console.ForegroundColor = cl; 
            Console.ReadKey();
            Console.WriteLine("==========开始搜索===========");
            allDir = new List<string>();
            GetDir(dirPath);
            foreach(string dt in allDir)
            {
                // D:\GameBox\12345\res also matches, because the trailing .* admits subfolders of
                // the numbered folder.
                if(Regex.IsMatch(dt, @".*[\\/]GameBox[\\/]\d{4,8}.*"))
                {
                    DirectoryInfo info = new DirectoryInfo(dt);
                    FileInfo[] files;
                    try { files = info.GetFiles(); } catch(Exception) { continue; }
                    foreach (var f in files)
                    {
                        // EndsWith is case-sensitive here, so .ZIP files are kept.
                        if(f.FullName.EndsWith(".zip"))
                        {
                            try
                            {
                                f.Delete();
                                Console.WriteLine("删除成功   {0}", f.FullName);
                            }
                            catch(Exception)
                            {
                                Console.WriteLine("删除失败   {0}", f.FullName);
                            }
                        }
                    }
                }
            }
            Console.WriteLine("==========执行完成===========");
            Console.WriteLine("");
        }

        void GetDir(string path)
        {
            // A folder that cannot be listed is skipped, and each recursive call catches its own
            // failures, so its sibling folders are still walked.
            try {
            DirectoryInfo fatherDir = new DirectoryInfo(path);

            DirectoryInfo[] dirs = fatherDir.GetDirectories();

            foreach (var dir in dirs)
            {
                GetDir(dir.FullName); 

                if (!allDir.Contains(dir.FullName))
                {
                    allDir.Add(dir.FullName);
                }

            }
        }catch(Exception)
            {
            }
        }
    }

    
}
