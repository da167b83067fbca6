/*
 * Feeds stdin lines to Commands until input ends or the game quits.
 */
using System;
using UnityEngine;

Commands.Start();
string line;
while (!Application.quit && (line = Console.ReadLine()) != null)
{
    Commands.Execute(line);
}
