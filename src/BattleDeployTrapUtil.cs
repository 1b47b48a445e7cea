using UnityEngine;

public class BattleDeployTrapUtil
{
    /// <summary>
    /// 获取提示
    /// </summary>
    /// <returns>The tip.</returns>
    /// <param name="terrainId">Tempid.</param>
    public static string GetTip(int terrainId)
    {
        // Every lookup in this class throws if terrainId has no row in Battle_Deploy_Trap.
        return GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy_Trap][terrainId.ToString()][Battle_Deploy_Trap.tip];
    }

    /// <summary>
    /// 获取三维特效
    /// </summary>
    /// <returns>The desc.</returns>
    /// <param name="terrainID">Tempid.</param>
    public static string GetEff3D(int terrainID)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy_Trap][terrainID.ToString()][Battle_Deploy_Trap.eff3d];
    }

    /// <summary>
    /// 三维偏移值
    /// </summary>
    /// <returns>The 3 d offset.</returns>
    /// <param name="terrainID">Terrain I.</param>
    public static Vector3 Get3DOffset(int terrainID)
    {
        Vector3 offset = Vector3.zero;
        string eff3d_offset = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy_Trap][terrainID.ToString()][Battle_Deploy_Trap.eff3d_offset];
        if(eff3d_offset.Length>0)
        {
            string[] eff3d_offsets = eff3d_offset.Split(',');
            for (int i=0;i<eff3d_offsets.Length;i++)
            {
                // Each comma-separated value fills the x, y, z components in order. Components
                // left unfilled stay 0, and a fourth value throws IndexOutOfRangeException.
                offset[i] = float.Parse(eff3d_offsets[i]);
            }
        }
        return offset;
    }

    /// <summary>
    /// 获取二维特效
    /// </summary>
    /// <returns>The desc.</returns>
    /// <param name="terrainID">Tempid.</param>
    public static string GetEff2D(int terrainID)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy_Trap][terrainID.ToString()][Battle_Deploy_Trap.eff2d];
    }

    /// <summary>
    /// Gets the eff2 d offset.
    /// </summary>
    /// <returns>The eff2 d offset.</returns>
    /// <param name="terrainID">Terrain I.</param>
    public static Vector3 GetEff2DOffset(int terrainID)
    {
        Vector3 offset = Vector3.zero;
        string eff2dOffset = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy_Trap][terrainID.ToString()][Battle_Deploy_Trap.eff2d_offset];
        if (eff2dOffset.Length > 0)
        {
            string[] eff2dOffsets = eff2dOffset.Split(',');
            for (int i = 0; i < eff2dOffsets.Length; i++)
            {
                // Parsed the same way as the 3D offset: up to three comma-separated floats.
                offset[i] = float.Parse(eff2dOffsets[i]);
            }
        }
        return offset;
    }

    /// <summary>
    /// 陷阱生效音效
    /// </summary>
    /// <returns>The in sound.</returns>
    /// <param name="terrainID">Terrain I.</param>
    public static string GetInSound(int terrainID)
    {
        string str = string.Empty;
        str = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy_Trap][terrainID.ToString()][Battle_Deploy_Trap.in_sound];
        return str;
    }
}
