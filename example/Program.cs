// Starts the game: builds the scene, then plays one typed command a line until quit.
using System;

using var scene = new Scene();
for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
{
    Console.WriteLine("> " + line);
    try
    {
        scene.Command(line);
    }
    catch (Exception e)
    {
        // As Unity's console does, the error is shown and the game goes on.
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
}
