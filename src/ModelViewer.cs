/*
 * Derives from DRCharacterCtrlBase and adds no members of its own.
 */
using UnityEngine;
using SpicyPixel.Threading;

public class ModelViewer : DRCharacterCtrlBase
{
}
