// A working replacement for MonoMod's IL hook that hands the work on to Harmony.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using Mono.Cecil.Cil;
using MonoMod.Cil;

namespace MonoMod.Cil
{
    public class ILContext
    {
        public delegate void Manipulator(ILContext il);

        public List<CodeInstruction> Instrs;
    }

    public class ILCursor
    {
        private readonly List<CodeInstruction> _instrs;
        private int _index;

        public ILCursor(ILContext il) => _instrs = il.Instrs;

        public bool TryGotoNext(params Func<CodeInstruction, bool>[] predicates)
        {
            for (int i = _index; i + predicates.Length <= _instrs.Count; i++)
            {
                if (predicates.Select((predicate, j) => predicate(_instrs[i + j])).All(matched => matched))
                {
                    _index = i;
                    return true;
                }
            }
            return false;
        }

        public void RemoveRange(int num) => _instrs.RemoveRange(_index, num);
        public void Emit(OpCode opcode) => Insert(new CodeInstruction(ToEmit(opcode)));
        public void Emit<T>(OpCode opcode, string fieldName) => Insert(new CodeInstruction(ToEmit(opcode), AccessTools.Field(typeof(T), fieldName)));
        public void EmitDelegate<T>(T cb) where T : Delegate => Insert(CodeInstruction.CallClosure(cb));

        private void Insert(CodeInstruction instr) => _instrs.Insert(_index++, instr);

        private static System.Reflection.Emit.OpCode ToEmit(OpCode opcode) => (System.Reflection.Emit.OpCode)typeof(System.Reflection.Emit.OpCodes).GetField(opcode.Code.ToString()).GetValue(null);
    }

    public static class ILPatternMatchingExt
    {
        public static bool MatchLdarg(this CodeInstruction instr, int value) => instr.IsLdarg(value);
        public static bool MatchLdloc(this CodeInstruction instr, int value) => instr.IsLdloc() && instr.LocalIndex() == value;
        public static bool MatchLdfld<T>(this CodeInstruction instr, string name) => instr.LoadsField(AccessTools.Field(typeof(T), name));
        public static bool MatchCallvirt<T>(this CodeInstruction instr, string name) => instr.Calls(AccessTools.Method(typeof(T), name));
    }
}

namespace MonoMod.RuntimeDetour
{
    public class ILHook : IDisposable
    {
        private static readonly Dictionary<MethodBase, ILContext.Manipulator> Manipulators = new Dictionary<MethodBase, ILContext.Manipulator>();
        private readonly Harmony _harmony = new Harmony(Guid.NewGuid().ToString());

        public ILHook(MethodBase from, ILContext.Manipulator manipulator)
        {
            Manipulators[from] = manipulator;
            _harmony.Patch(from, transpiler: new HarmonyMethod(typeof(ILHook), nameof(Transpiler)));
        }

        private static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions, MethodBase original)
        {
            ILContext il = new ILContext { Instrs = instructions.ToList() };
            Manipulators[original](il);
            return il.Instrs;
        }

        public void Dispose() => _harmony.UnpatchAll(_harmony.Id);
    }
}
