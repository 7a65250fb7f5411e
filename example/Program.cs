// The start: builds the game scene (and, with the argument "test", the test objects), then reads one command a line.
using System;
using System.Linq;
using UnityEngine;

var game = new Game(Environment.GetEnvironmentVariable("SCORE_URL") ?? "http://127.0.0.1:5080/", args.Contains("test"));
Console.WriteLine(Game.Help);
string line;
while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Console.Write(game.Execute(line));
