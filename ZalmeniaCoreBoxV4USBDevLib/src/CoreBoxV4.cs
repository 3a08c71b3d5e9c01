/*
 * Holds the lighting state for each fan: an ID, a connect flag and effect settings that keep one
 * detail entry per effect value. Callers look an entry up by the current effect, edit it and store
 * it back through SetEffect. Reads never return null: when no entry matches, a new empty detail
 * comes back.
 */
using Zalmenia.Com.Lib;
using Zalmenia.Equipment.Entity.Lib;

namespace Zalmenia.CoreBoxV4.USBDev.Lib
{
    public class CoreBoxV4Fan
    {
        public int ID { get; set; }
        public bool Connect { get; set; } = true;
        public CoreBoxV4EffectInfo EffectInfo { get; set; } = new CoreBoxV4EffectInfo();
    }

    public class CoreBoxV4EffectDetailInfo : BaseEffectDetailInfo
    {

    }

    public class CoreBoxV4EffectInfo: BaseEffectInfo
    {
        public CoreBoxV4EffectDetailInfo[] EffectList { get; set; } = new CoreBoxV4EffectDetailInfo[0];

        /// <summary>
        /// Resolves the detail for whichever effect is current, so callers reading this always see
        /// the settings of the active effect.
        /// </summary>
        public CoreBoxV4EffectDetailInfo EffectDetail => GetEffectDetail(CurrEffect.Value) ?? new CoreBoxV4EffectDetailInfo();

        /// <summary>
        /// Replaces the entry whose effect value matches, otherwise appends, so the list keeps at
        /// most one entry per effect.
        /// </summary>
        public void SetEffect(CoreBoxV4EffectDetailInfo effectDetail)
        {
            var list = EffectList.ToList<CoreBoxV4EffectDetailInfo>();
            var sameIndex = list.FindIndex(x => x.Effect.Value == effectDetail.Effect.Value);
            if (sameIndex >= 0)
            {
                list[sameIndex] = effectDetail;
            }
            else
            {
                list.Add(effectDetail);
            }
            // The array is rebuilt and replaced as a whole, so any reference to the previous
            // EffectList array no longer reflects the list.
            EffectList = list.ToArray();
        }

        public CoreBoxV4EffectDetailInfo GetEffectDetail(int effect)
        {
            var list = EffectList.ToList<CoreBoxV4EffectDetailInfo>();
            // Returns the first matching entry; on a miss the new object is not added to
            // EffectList until it is passed to SetEffect.
            return list.Find(x => x.Effect.Value == effect) ?? new CoreBoxV4EffectDetailInfo();
        }
    }
}
