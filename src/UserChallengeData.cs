/// <summary>
/// Holds one user challenge entry and its clear state. GetMstData searches the cloned master
/// challenge list in order and returns the first row whose challengeId and challengeIndex both
/// match this entry.
/// </summary>
public class UserChallengeData {

    //解除条件
    public enum ClearStatus {
        NO_CLEAR        = 0, //未解除
        INDEX_CLEAR     = 1, //該当項目解除
        ALL_CLEAR       = 2, //全て解除
    }

    public int                  challengeId;    //チャレンジID
    public int                  challengeIndex; //チャレンジ枝番
    public ClearStatus          clearStatus;    //解除状態

    /// <summary>
    /// mst値データ（静的パラメータ）を返す
    /// </summary>
    /// <returns></returns>
    public MstChallengeData GetMstData() {
        return CloneMstManager.GetInstance ().cloneMstData.mChallenge.getList ()
            .Find(item=> item.challengeId == challengeId && item.challengeIndex == challengeIndex);
    }

}
