// Replacement for the Anti-Cheat Toolkit's members that the game calls. It hides nothing: values are stored
// and held plain.
using UnityEngine;

namespace CodeStage.AntiCheat.Storage
{
    public static class ObscuredPrefs
    {
        public static int GetInt(string _key, int _default) => PlayerPrefs.GetInt(_key, _default);
        public static void SetInt(string _key, int _value) => PlayerPrefs.SetInt(_key, _value);
    }
}

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredFloat
    {
        float value;
        public static implicit operator ObscuredFloat(float _value) => new ObscuredFloat { value = _value };
        public static implicit operator float(ObscuredFloat _value) => _value.value;
    }

    public struct ObscuredInt
    {
    }
}
