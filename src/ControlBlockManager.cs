/*
 * Keeps the global registry of ControlBlock instances in one static list and hands out control
 * IDs. Callers add blocks, then find them by ID to update state, play counter, parent object and
 * parameters, or select them by cue label and source object instance ID, or by output bus.
 * RemoveAllControlBlock drops blocks whose parent object is null, which under Unity's == also
 * covers destroyed objects.
 */
using System.Collections.Generic;

/* コントロールブロック管理クラス */
public static class ControlBlockManager
{
    private const int MinControlID = 0;
    /// <summary>
    /// Equal to int.MaxValue; the counter is reset on reaching it, so the increment never
    /// overflows.
    /// </summary>
    private const int MaxControlID = 2147483647;

    private static int m_ControlIDCounter = 0;

    // コントロールブロック
    private static List<ControlBlock> m_ControlBlock = new List<ControlBlock>();

    // Methods
    public static void Init() {
        m_ControlIDCounter = MinControlID;
    }

    public static int GetControlID() {
        // Pre-increments, so after Init the first ID is 1. When the counter reaches 2147483647 it
        // is reset and 0 is returned, so issued IDs run from 0 to 2147483646 and repeat after a
        // wrap.
        if (++m_ControlIDCounter >= MaxControlID) {
            m_ControlIDCounter = MinControlID;
        }
        return m_ControlIDCounter;
    }

    public static void Add(ControlBlock ctrlBlk) {
        m_ControlBlock.Add(ctrlBlk);
    }

    // コントロールブロックの状態を設定
    public static bool SetControlBlockState(int id, ControlBlock.State state, float playCount = 0.0f) {
        // With duplicate IDs, List.Find returns the first match, so only that block changes.
        // playCount overwrites m_PlayCount even when its default of 0 is used.
        bool ret = false;
        // IDで検索
        ControlBlock ctrlBlk = m_ControlBlock.Find((cb) => { return cb.m_ID == id; });
        // 検索結果
        if (ctrlBlk != null) {
            ctrlBlk.m_State 	= state;
            ctrlBlk.m_PlayCount = playCount;
            ret = true;
        }
        return ret;
    }

    // コントロールブロックパラメータの設定
    public static bool SetPlayParameter(int id, UnityEngine.GameObject parentObject, float[] parameters, int currentFileIndex = 0) {
        if (parameters == null) {
            SdDebug.LogError("SetPlayerParameter: parameters is null.");
            return false;
        }
        bool ret = false;
        // IDで検索
        ControlBlock ctrlBlk = m_ControlBlock.Find((cb) => { return cb.m_ID == id; });
        // 検索結果
        if (ctrlBlk != null) {
            ctrlBlk.m_CurrentFileIndex = currentFileIndex;
            // Passing a null parentObject makes the block a candidate for removal by
            // RemoveAllControlBlock.
            ctrlBlk.m_ParentObject 	   = parentObject;
            // parameters must hold at least three values, copied in the order volume, pitch, pan.
            ctrlBlk.m_Params[0]        = parameters[0];
            ctrlBlk.m_Params[1]        = parameters[1];
            ctrlBlk.m_Params[2]        = parameters[2];
            ret = true;
        }
        return ret;
    }

    // 親オブジェクトが存在しないControlBlockを削除
    public static void RemoveAllControlBlock() {
        //ゲームオブジェクトが破棄された場合（親オブジェクトが存在しない場合）
        m_ControlBlock.RemoveAll((ctrlBlk) => { return ctrlBlk.m_ParentObject == null; });
    }

    // IDからControlBlock取得
    public static ControlBlock GetControlBlock(int id) {
        for (int i = 0; i < m_ControlBlock.Count; ++i) {
            if (m_ControlBlock[i].m_ID == id) {
                return m_ControlBlock[i];
            }
        }
        return null;
    }

    // コントロールブロックの配列を取得
    public static List<ControlBlock> GetControlBlocks(string cueName = "", int objInstID = -1) {
        // 引数がない場合はすべてのリストを返す
        if (string.IsNullOrEmpty(cueName)) {
            // Returns the manager's own list, not a copy, so a caller that adds or removes entries
            // changes the registry.
            return m_ControlBlock;
        }

        List<ControlBlock> ctrlBlkArray = new List<ControlBlock>();
        for (int i = 0; i < m_ControlBlock.Count; ++i) {
            ControlBlock ctrlBlk = m_ControlBlock[i];
            // A block without a source object matches any objInstID; a block with one matches only
            // when its GetInstanceID equals objInstID.
            if (ctrlBlk.m_Cue.m_Label == cueName) {
                // objIDが指定されていない、または、ソースオブジェクトが存在しない場合
                if (objInstID == -1 || ctrlBlk.m_SourceObject == null) {
                    ctrlBlkArray.Add(ctrlBlk);
                }
                else if (ctrlBlk.m_SourceObject.GetInstanceID() == objInstID) {
                    ctrlBlkArray.Add(ctrlBlk);
                }
            }
        }

        if (ctrlBlkArray.Count == 0) {
            // No match gives null rather than an empty list, so callers must check for null.
            ctrlBlkArray = null;
        }
        return ctrlBlkArray;
    }

    // コントロールブロックの配列を取得
    public static List<ControlBlock> GetControlBlocks(int outputBus) {
        // A negative bus number returns null, the same result as finding no matching block.
        if (outputBus < 0) {
            return null;
        }

        List<ControlBlock> ctrlBlkArray = new List<ControlBlock>();
        for (int i = 0; i < m_ControlBlock.Count; ++i) {
            if (m_ControlBlock[i].m_Cue.m_OutputBus == outputBus) {
                ctrlBlkArray.Add(m_ControlBlock[i]);
            }
        }

        if (ctrlBlkArray.Count == 0) {
            ctrlBlkArray = null;
        }
        return ctrlBlkArray;
    }
};
