using System;

// Starts the game, then reads typed commands, one a line, until the input ends; after each command it prints
// what the screen shows that changed. The commands are listed in the README.
var game = new Game();
Console.WriteLine(game.Changes());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected) Console.WriteLine($"> {line}");
    string changes = game.Run(line);
    if (changes.Length > 0) Console.WriteLine(changes);
}
