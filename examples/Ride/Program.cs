/*
 * Reads option pairs into the shared CommonData settings and the random seed, builds the scene,
 * runs one frame so its scripts set up, then prints what the trace chose. Each input line after
 * that is either a music or sound switch, applied at once, or a pedal with an optional tilt. A
 * pedal line plays sixty frames, watching for bumps, a crash and the lose screen, and is then
 * summed up from the HUD texts. The end of input or the lose screen stops it.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Does the engine's part for one ride: the menu's settings from the options, the rider's pedals
/// and tilt from standard input, one second (60 frames) a line, and what the player sees.
/// </summary>
public class Program
{
    /// <summary>
    /// Used both as the frames played per input line and, as 1/60, as the frame length, so each
    /// accepted line is one second.
    /// </summary>
    private const int FRAMES = 60;

    public static void Main(string[] args)
    {
        // The bound skips a last option name that has no value. An unknown name ends the program
        // before any scene exists.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--trace": CommonData.selectedTrace = int.Parse(args[i + 1]); break;
                case "--bike": CommonData.selectedMotorcycle = int.Parse(args[i + 1]); break;
                case "--sensitivity": CommonData.sensivity = float.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                case "--seed": UnityEngine.Random.InitState(int.Parse(args[i + 1])); break;
                default: Console.WriteLine("unknown option " + args[i]); return;
            }
        }

        // The options above must already be in CommonData here, because the first frame below sets
        // up the trace that the next lines print.
        RideScene scene = new RideScene();
        MotoController moto = scene.moto;
        Init_Trace trace = scene.initTrace;
        Engine.RunFrame(1.0f / FRAMES);

        // The light number is 3 whenever lights 1 and 2 are both off. FindIndex gives -1 if no
        // road object or bike model is active.
        Console.WriteLine("trace " + CommonData.selectedTrace + ": sky " + RenderSettings.skybox?.name
            + ", light level " + trace.materials[0].color.r.ToString("0.0", CultureInfo.InvariantCulture)
            + ", directional light " + (trace.directionalLight1.activeSelf ? 1 : trace.directionalLight2.activeSelf ? 2 : 3)
            + ", road set " + Array.FindIndex(trace.traces1, t => t.activeSelf)
            + ", bike " + Array.FindIndex(trace.motorcycles, m => m.activeSelf));
        Console.WriteLine("settings: sensitivity " + trace.sensivitySlider.value.ToString(CultureInfo.InvariantCulture)
            + ", game music " + (trace.toggleGameMusic.isOn ? "on" : "off")
            + ", menu music " + (trace.toggleMenuMusic.isOn ? "on" : "off"));

        int second = 0;
        bool crashed = false;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A blank line gives the empty command and is reported as not understood. Words past
            // the second are ignored.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            string value = words.Length > 1 ? words[1] : "";

            // Switches play no frames and leave the second counter alone.
            if ((command == "music" || command == "sound") && (value == "on" || value == "off"))
            {
                if (command == "music")
                {
                    CommonData.gameMusic = value == "on" ? 1 : 0;
                    scene.audioUpdater.SwitchMusic();
                }
                else if (value == "on")
                    moto.API_SwitchOnSound();
                else
                    moto.API_SwitchOffSound();

                Console.WriteLine(command + " " + value);
                continue;
            }

            float tilt = 0.0f;
            // With no second word the tilt stays 0. "gas 0.3" tilts 0.3, and "gas x" is rejected.
            if ((command != "gas" && command != "brake" && command != "coast") || (words.Length > 1 && !float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out tilt)))
            {
                Console.WriteLine("not understood: " + line);
                continue;
            }

            second++;
            Input.acceleration = new Vector3(tilt, 0.0f, 0.0f);
            for (int frame = 0; frame < FRAMES; frame++)
            {
                // The on-screen pedals call into the bike every frame while held.
                if (command == "gas")
                    moto.Accelerate(true);
                else if (command == "brake")
                    moto.Accelerate(false);
                else
                    moto.Decrease();

                float speedBefore = moto.speed;
                Engine.RunFrame(1.0f / FRAMES);

                // Braking and the road's edge take at most a little speed a frame; a bump drops it
                // to 20 at once.
                if (!crashed && speedBefore - moto.speed > 1.0f)
                    Console.WriteLine("  bump at " + (int)speedBefore + " kmh");

                // The crashed flag stops bump and crash lines after the first crash. The
                // lose-screen check still runs every frame.
                if (!crashed && moto.canvasCrush.activeSelf)
                {
                    crashed = true;
                    Console.WriteLine("  crash at " + (int)moto.speed + " kmh");
                }

                // Returning from inside the frame loop leaves that last second without a summary
                // line.
                if (moto.canvasLoose.activeSelf)
                {
                    Console.WriteLine("  lose screen: score " + moto.ss.textScore.text);
                    return;
                }
            }

            // The ahead count is every object found with the car tag. Only playing sources are
            // listed, each with its volume to one decimal.
            Console.WriteLine(second.ToString().PadLeft(3) + "s " + line.PadRight(12)
                + " | " + scene.textSpeed.text.PadLeft(8)
                + " | distance " + scene.textDistance.text
                + " | at 100+ " + scene.textHightSpeedTime.text
                + " | cars " + scene.textCar.text
                + " | bonus " + scene.textBonuse.text
                + " | ahead " + GameObject.FindGameObjectsWithTag("Prevent Transport").Length
                + " | sounds " + string.Join(",", scene.audioUpdater.audios.Where(a => a.isPlaying).Select(a => a.name + " " + a.volume.ToString("0.0", CultureInfo.InvariantCulture))));
        }
    }
}
