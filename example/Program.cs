// The start: builds the bootstrap and the menu, then reads one command a line and prints what the screen shows.
using System;

Scenes.Start();
Console.Write(Play.Screen());
Console.Write("> ");
for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
{
    Console.Write(Play.Run(line));
    Console.Write("> ");
}
