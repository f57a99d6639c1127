/*
 * Rewrites game download paths in gameList.xml, which must sit in the working directory. It reads
 * each game's game_id and download_path from the first gamelist element. Every path that matches
 * 7663VRPlatform is replaced with the working directory through XMLDocMange, which saves the file
 * after each change. On any failure the console stays open, waiting on keys, until the process is
 * killed.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GameList
{
    class Repair
    {
        /// <summary>
        /// Stays true unless the whole update loop finishes; it keeps the final key-wait loop
        /// running.
        /// </summary>
        private bool winState = true;
        public Repair()
        {
            // The trailing separator lets gameList.xml be joined by plain concatenation, and this
            // same string becomes the new download_path value.
            string path = Environment.CurrentDirectory + System.IO.Path.DirectorySeparatorChar;
            
            ConsoleColor color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Red;
            Console.WriteLine("  修正游戏路径{0}", path);
            Console.WriteLine();
            Console.WriteLine("  请将 lorberel_gameTool.exe 放在平台目录下运行，按回车键继续");
            Console.ForegroundColor = color;
            // Waits for one key before the file is touched.
            Console.ReadKey();
            try
            {
                XMLDocMange doc = new XMLDocMange();
                string config_path = path + "gameList.xml";
                if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(config_path)))
                {
                    if (System.IO.File.Exists(config_path))
                    {
                        doc.OpenXml(config_path, "gamelist");
                        // Keys are game ids. A child with no download_path maps to null and is
                        // skipped below. Duplicate ids or non-element children throw and land in
                        // the catch.
                        Dictionary<string,string> gamepath = doc.ReadAllNote("gamelist", "game_id", "download_path");
                        foreach (var item in gamepath.Keys)
                        {
                            if (gamepath[item] == null) continue;
                            if (Regex.IsMatch(gamepath[item], "7663VRPlatform"))
                            {
                                // Targets the first element whose tag name is g plus the id, e.g.
                                // id 12 updates element g12; each success saves the whole file
                                // again.
                                if (doc.UpdateAtrib("g" + item, "download_path", path))
                                {
                                    Console.WriteLine("g{0} 修复成功", item);
                                }
                                else
                                {
                                    Console.WriteLine("g{0} 修复失败", item);
                                }
                            }
                        }
                        Console.WriteLine("游戏修复成功");
                        winState = false;
                    }
                    else
                    {
                        Console.WriteLine("gameList.xml 文件不存在");
                    }
                }
                else
                {
                    Console.WriteLine("文件路径不存在");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("加载gamelist表崩溃" + e.Message);
            }
            // Blocks forever after any failure so the messages stay visible; on success it is
            // skipped and the program exits.
            while (winState)
            {
                Console.ReadKey();
            }
        }
    }
}
