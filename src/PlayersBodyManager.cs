/*
 * Creates skin bodies from four prefab sets at startup, parks them off-screen under a shared
 * holder, and moves one at a time onto the player. Start reads a count per category from
 * SavingData, fills the four arrays and then restores the last saved skin through GetBody. GetBody
 * saves the chosen category and index, sends any current body back to the holder, attaches the new
 * one and passes its first child to PlayerController. GetSkinType reports the category last
 * chosen.
 */
using UnityEngine;
namespace QuadaNex{
    public class PlayersBodyManager : MonoSingleton<PlayersBodyManager>{

        [SerializeField] private Transform _bodiesParent=null;
        [SerializeField] private Transform _playerBodyParent=null;
        private Transform[] _bodiesCommon=null;
        [SerializeField] private Transform[] _bodiesCommonPrefabs=null;
        private Transform[] _bodiesRare=null;
        [SerializeField] private Transform[] _bodiesRarePrefabs=null;
        private Transform[] _bodiesLevels=null;
        [SerializeField] private Transform[] _bodiesLevelsPrefabs=null;
        private Transform[] _bodiesVideos=null;
        [SerializeField] private Transform[] _bodiesVideosPrefabs=null;

        /// <summary>
        /// Category code set by GetBody: 0 common, 1 rare, 2 levels, 3 videos.
        /// </summary>
        private int _skinType=0;

        private void Start() {
            int totalSkins=SavingData.GetData("TotalCommonSkins");
            _bodiesCommon=new Transform[totalSkins];
            // The count comes from saved data, not from the prefab array length, so each prefab
            // array must hold at least that many entries.
            for(int i=0;i<totalSkins;i++){
                Transform body=Instantiate(_bodiesCommonPrefabs[i]);
                _bodiesCommon[i]=body;
                body.parent=_bodiesParent;
                body.localScale=Vector3.one;
                // Only the first child is scaled up while the root stays at one; that child is
                // what PlayerController later receives.
                body.GetChild(0).localScale=new Vector3(65,65,65);
                // Unused bodies wait at this far-off local point; RetutnBody sends bodies back to
                // the same spot.
                body.localPosition=new Vector3(1000,1000,1000);
            }
            totalSkins=SavingData.GetData("TotalRareSkins");
            _bodiesRare=new Transform[totalSkins];
            for(int i=0;i<totalSkins;i++){
                Transform body=Instantiate(_bodiesRarePrefabs[i]);
                _bodiesRare[i]=body;
                body.parent=_bodiesParent;
                body.localScale=Vector3.one;
                body.GetChild(0).localScale=new Vector3(65,65,65);
                body.localPosition=new Vector3(1000,1000,1000);
            }
            totalSkins=SavingData.GetData("TotalLevelsSkins");
            _bodiesLevels=new Transform[totalSkins];
            for(int i=0;i<totalSkins;i++){
                Transform body=Instantiate(_bodiesLevelsPrefabs[i]);
                _bodiesLevels[i]=body;
                body.parent=_bodiesParent;
                body.localScale=Vector3.one;
                body.GetChild(0).localScale=new Vector3(65,65,65);
                body.localPosition=new Vector3(1000,1000,1000);
            }
            totalSkins=SavingData.GetData("TotalVideosSkins");
            _bodiesVideos=new Transform[totalSkins];
            for(int i=0;i<totalSkins;i++){
                Transform body=Instantiate(_bodiesVideosPrefabs[i]);
                _bodiesVideos[i]=body;
                body.parent=_bodiesParent;
                body.localScale=Vector3.one;
                body.GetChild(0).localScale=new Vector3(65,65,65);
                body.localPosition=new Vector3(1000,1000,1000);
            }
            // With nothing saved, this selects common skin 0.
            GetBody(SavingData.GetStringData("LastTypeSkin","TotalCommonSkins"),SavingData.GetData("LastNumberSkin",0));
            Invoke("Postinitialize",0.1f);
        }

        private void Postinitialize(){
        }

        public void GetBody(string skinType,int number){
            Transform[] typeBody=null;
            // Any string not matched here, empty included, selects the video skins.
            switch(skinType){
                case "TotalCommonSkins":typeBody=_bodiesCommon;SavingData.SetData("LastTypeSkin","TotalCommonSkins");_skinType=0;break;
                case "TotalRareSkins":typeBody=_bodiesRare;SavingData.SetData("LastTypeSkin","TotalRareSkins");_skinType=1;break;
                case "TotalLevelsSkins":typeBody=_bodiesLevels;SavingData.SetData("LastTypeSkin","TotalLevelsSkins");_skinType=2;break;
                default:typeBody=_bodiesVideos;SavingData.SetData("LastTypeSkin","TotalVideosSkins");_skinType=3;break;
            }
            SavingData.SetData("LastNumberSkin",number);
            // The old body must leave before the new one is attached, or child 0 would still be
            // the old body; reselecting the current body detaches and reattaches it.
            if(_playerBodyParent.childCount>0){
                RetutnBody(_playerBodyParent.GetChild(0));
            }
            // The index is not range-checked and must be valid for the chosen category array.
            typeBody[number].parent=_playerBodyParent;
            typeBody[number].localPosition=Vector3.zero;
            PlayerController.Instance.ChangeSkin(typeBody[number].GetChild(0));
        }

        private void RetutnBody(Transform body){
            body.parent=_bodiesParent;
            body.localScale=Vector3.one;
            body.localPosition=new Vector3(1000,1000,1000);
        }

        public int GetSkinType(){
            return _skinType;
        }


    }
}
