// The start: builds the game's scene and takes typed commands in place of taps, one a line, until
// the input ends or the game quits. Options: --service DIR, --data DIR, --offline.
using System;
using System.IO;
using UnityEngine;

string service = "stubs/service";
string data = "data";
bool offline = false;
for (int i = 0; i < args.Length; i++) {
	if (args [i] == "--service")
		service = args [++i];
	else if (args [i] == "--data")
		data = args [++i];
	else if (args [i] == "--offline")
		offline = true;
}

Scene scene = new Scene (service, Path.GetFullPath (data), offline);
scene.Print ();

string line;
while (!Application.quitRequested && (line = Console.ReadLine ()) != null) {
	// As in the engine, an error in a command is logged and the game goes on.
	try {
		scene.Run (line);
	} catch (Exception e) {
		Console.WriteLine ("Error: " + e.GetBaseException ().Message);
	}
}
