/*
 * Scene singleton that holds references to the config assets, so other code reaches tables through
 * MonoSingleton<ConfigManager>.Instance.
 */
using UnityEngine;

public class ConfigManager : MonoSingleton<ConfigManager>
{
    public RankConfig rankConfig;
    public TaskConfig taskConfig;
    public FarmConfig farmConfig;
    public PetConfig petConfig;
    public ArkConfig arkConfig;
    public HeroConfig heroConfig;
    public MapConfig mapConfig;
    public RankNameConfig rankNameConfig;
    public StageConfig stageConfig;
}
