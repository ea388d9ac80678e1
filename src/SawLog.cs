/*
 * Holds a sawn log's pieces and releases them one at a time from the front, each cut detaching the
 * next piece and handing it to physics. lastPieceIndex counts cuts and Initialize resets it; in
 * tutorial mode Initialize also places a guide plane at every piece but the last.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class SawLog : MonoBehaviour
{
    [System.Serializable]
    public class SawLogPiece
    {
        public Transform transform;
        public Transform tutorialPlane;
    }

    public SawLogPiece[] pieces;

    public int lastPieceIndex;

    /// <summary>
    /// Cuts still to make; e.g. 4 pieces with none cut gives 3.
    /// </summary>
    public int length => pieces.Length - (lastPieceIndex + 1);

    public Transform tutorialPlanePrefab;

    public void Initialize(bool isTutorialMode)
    {
        lastPieceIndex = 0;

        if(isTutorialMode == true)
        {
            for (int i = 0; i < pieces.Length - 1; i++)
            {
                // Each plane sits at its piece, turned 90 degrees about Z from the pieces' parent
                // and parented to that parent.
                pieces[i].tutorialPlane = Instantiate(tutorialPlanePrefab, pieces[i].transform.position,
                    pieces[i].transform.parent.rotation*Quaternion.Euler(0, 0, 90f));
                pieces[i].tutorialPlane.SetParent(pieces[i].transform.parent);
            }
        }
    }

    public void CutLastPiece()
    {
        // With 4 pieces, cuts release index 0, 1 and 2, and the third also frees piece 3. After
        // that, further calls do nothing.
        if (lastPieceIndex < pieces.Length - 1)
        {
            pieces[lastPieceIndex].transform.SetParent(null);
            pieces[lastPieceIndex].transform.gameObject.AddComponent<Rigidbody>();
            if (pieces[lastPieceIndex].tutorialPlane != null)
            {
                Destroy(pieces[lastPieceIndex].tutorialPlane.gameObject);
            }

            if (lastPieceIndex == pieces.Length - 2) //prevent flying first corn-end :-)
            {
                pieces[lastPieceIndex + 1].transform.SetParent(null);
                pieces[lastPieceIndex + 1].transform.gameObject.AddComponent<Rigidbody>();
            }

            lastPieceIndex++;
        }
    }
}
