// Test helpers: each test plays on a fresh player, as a new start of the example has it: a fresh
// data folder, the game's static state as a new process has it, invariant culture, a seeded
// Random and the game server stand-in on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public sealed class Player : IDisposable
    {
        public readonly string DataPath;
        public readonly GameServer.Server Server;

        /// <summary>
        /// A fresh player; with boot, the example's scenes are registered and the first one loaded.
        /// </summary>
        public Player(bool boot = true, int seed = 7)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Server = new GameServer.Server(0);
            Server.Start();
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.Url.TrimEnd('/'));
            Restart(boot, seed);
        }

        /// <summary>
        /// Starts the game anew on the same data folder, as after quitting the app.
        /// </summary>
        public void Restart(bool boot = true, int seed = 7)
        {
            EngineHost.Reset(DataPath);
            ResetStatics();
            UnityEngine.Random.InitState(seed);
            // Today's lucky chest was seen, so the map opens with no chest before the dialogs a
            // test looks at (its own test sets an earlier time).
            ZalvoRo.ArchiveManager.SetTime("LastDailyTreasureChestTime", ZalvoRo.CommonUtil.GetTimeStamps());
            if (boot)
            {
                Example.Program.Start();
            }
        }

        /// <summary>
        /// Boots with this save (a passed level and key/value pairs) and taps Play into the map. The
        /// level rush has ended and its rejoin offer was shown, so no event dialog opens first.
        /// </summary>
        public static Player OnMap(int highest, params string[] saved)
        {
            return OnMap(highest, null, saved);
        }

        public static Player OnMap(int highest, Action before, params string[] saved)
        {
            Player p = new Player(boot: false);
            ZalvoRo.ArchiveManager.SetString("HighestPassedLevel", highest.ToString());
            ZalvoRo.ArchiveManager.SetString(ZalvoRo.CommonDefine.LEVELRUSH_ENDTIME, DateTime.Now.AddHours(-31).ToString());
            ZalvoRo.ArchiveManager.SetBoolean("has_show_Rejoin_dialog", true);
            for (int i = 0; i < saved.Length; i += 2)
            {
                ZalvoRo.ArchiveManager.SetString(saved[i], saved[i + 1]);
            }
            if (before != null)
            {
                before();
            }
            Example.Program.Start();
            p.Run(1.5f);
            p.Command("tap LoadingConfig/PlayButton");
            Assert.Equal("LevelMap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            return p;
        }

        /// <summary>
        /// The dialog of that type that is showing, if any.
        /// </summary>
        public static T Showing<T>() where T : ZalvoRo.BaseTipUI
        {
            T tip = UnityEngine.Object.FindObjectOfType<T>();
            return tip != null && tip.IsShow ? tip : null;
        }

        public void Run(float seconds)
        {
            EngineHost.Run(seconds);
        }

        public string Command(string line)
        {
            return Example.Program.Command(line.Split(' '));
        }

        public void Dispose()
        {
            EngineHost.Reset(DataPath);
            Server.Dispose();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// Sets the static fields of the game's (and the example's) classes back to what a new
        /// process has: defaults, then each class initializer run again.
        /// </summary>
        static void ResetStatics()
        {
            List<Type> types = new List<Type>();
            foreach (Assembly assembly in new[] { typeof(ZalvoRo.GameController).Assembly, typeof(Example.Program).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (!type.IsGenericTypeDefinition)
                    {
                        types.Add(type);
                    }
                    for (Type b = type.BaseType; b != null; b = b.BaseType)
                    {
                        if (b.IsConstructedGenericType && b.Assembly == assembly && !types.Contains(b))
                        {
                            types.Add(b);
                        }
                    }
                }
            }
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (Type type in types)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (!field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                    }
                }
            }
            foreach (Type type in types)
            {
                if (type.TypeInitializer != null)
                {
                    // Reflection runs a class initializer only once; a call through IL runs it again.
                    DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
                    ILGenerator il = rerun.GetILGenerator();
                    il.Emit(OpCodes.Call, type.TypeInitializer);
                    il.Emit(OpCodes.Ret);
                    rerun.Invoke(null, null);
                }
            }
        }
    }
}
