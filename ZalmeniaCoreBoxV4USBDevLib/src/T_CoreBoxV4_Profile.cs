/*
 * Builds and edits a six-fan lighting profile. Default creates fans with IDs 1 to COUNT_FAN, each
 * starting on the LOGO effect and holding one detail entry for each of four effects. All Effect*
 * methods share one selection rule: extra 0 targets every non-null fan, and any other value
 * targets only the first fan whose ID equals it. The methods that edit settings read the detail of
 * the fan's current effect, change one field and store it back through SetEffect. Their edits
 * therefore touch only the effect in use.
 */
using System;
using System.Collections.Generic;
using Zalmenia.Equipment.Entity.Lib;
using Zalmenia.Com.Lib;

namespace Zalmenia.CoreBoxV4.USBDev.Lib
{
    /// <summary>
    /// Fans must be assigned before any Effect* method is called, because each one reads
    /// Fans.Length; Default assigns it.
    /// </summary>
    public class T_CoreBoxV4_Profile: T_ProfileInfoBase
    {
        /// <summary>
        /// Default uses this as the loop bound, so a default profile has exactly six fans.
        /// </summary>
        public const int COUNT_FAN = 6;
        public CoreBoxV4Fan[] Fans { get; set; }

        public static T_CoreBoxV4_Profile Default()
        {
            var lstFans = new List<CoreBoxV4Fan>();
            var profile = new T_CoreBoxV4_Profile();
            // IDs run from 1 to COUNT_FAN and none is 0, so no fan can be confused with the value
            // 0 that the Effect* methods treat as every fan.
            for (int i = 1; i <= T_CoreBoxV4_Profile.COUNT_FAN; i++)
            {
                var fan = new CoreBoxV4Fan();
                fan.ID = i;
                fan.Connect = true;
                fan.EffectInfo = new CoreBoxV4EffectInfo();
                // LOGO is also the first detail entry added below, so EffectDetail finds a stored
                // entry for the starting effect.
                fan.EffectInfo.CurrEffect = Extension_Enum.GetItem(EffectType.LOGO);
                var effects = new List<EnumItem>();
                effects.Add(Extension_Enum.GetItem(EffectType.LOGO));
                effects.Add(Extension_Enum.GetItem(EffectType.RECTANGLE));
                effects.Add(Extension_Enum.GetItem(EffectType.CIRCLE));
                effects.Add(Extension_Enum.GetItem(EffectType.Spectrum));
                foreach (var effect in effects)
                {
                    // Every effect starts from these shared defaults; the switch below then
                    // adjusts only the fields that differ per effect.
                    var detail = new CoreBoxV4EffectDetailInfo
                    {
                        Effect = effect,
                        IsSupportRandomColor = false,
                        IsSupportColorBar = false,
                        IsSupportDirection = false,
                        SpeedStep = 50,
                    };

                    // The item's name is parsed back to the enum so the switch can choose settings
                    // for each effect.
                    switch (effect.Name.Parse<EffectType>())
                    {
                        // LOGO is the only effect here that supports direction, and it offers both
                        // rotations, starting clockwise.
                        case EffectType.LOGO:
                            detail.MaxBrightness = 0;
                            detail.IsSupportDirection = true;
                            detail.CurDirection = DirectionType.Clockwise;
                            detail.DirectionList = new List<EnumItem>() {
                                Extension_Enum.GetItem(DirectionType.Clockwise),
                                Extension_Enum.GetItem(DirectionType.CounterClockwise),
                            }.ToArray();
                            break;
                        case EffectType.RECTANGLE:
                        case EffectType.CIRCLE:
                            detail.MaxBrightness = 0;
                            break;
                        case EffectType.Spectrum:
                            detail.MaxSpeed = 0;
                            break;
                        // An effect name without a case skips SetEffect and gets no detail entry.
                        // The four effects listed above all have cases, so each fan gets four
                        // entries.
                        default:
                            continue;
                    }
                    // The four effects have distinct values, so each call appends rather than
                    // replaces.
                    fan.EffectInfo.SetEffect(detail);
                }
                lstFans.Add(fan);
            }
            profile.Fans = lstFans.ToArray();
            return profile;
        }

        /// <summary>
        /// With extra 3 on a default profile, only the fan with ID 3 (index 2) changes; if no fan
        /// has that ID, nothing changes.
        /// </summary>
        public void EffectEnable(bool enable,int extra)
        {
            if (extra == 0)
            {
                for (int i = 0; i < Fans.Length; i++)
                {
                    CoreBoxV4Fan fan = Fans[i];
                    if (fan == null) continue;
                    fan.EffectInfo.EffectEnable = enable;
                }
            }
            else
            {
                for (int j = 0; j < Fans.Length; j++)
                {
                    CoreBoxV4Fan fan = Fans[j];
                     if (fan == null) continue;
                     if (fan.ID == extra)
                     {
                        fan.EffectInfo.EffectEnable = enable;
                        break;
                     }
                }
            }
        }

        /// <summary>
        /// Only the current effect changes. Detail entries are kept per effect, so switching back
        /// to an effect brings back the settings it had before.
        /// </summary>
        public void EffectChange(EffectType effect,int extra)
        {
            if (extra == 0)
            {
                for (int i = 0; i < Fans.Length; i++)
                {
                    CoreBoxV4Fan fan = Fans[i];
                    if (fan == null) continue;
                    fan.EffectInfo.CurrEffect = Extension_Enum.GetItem(effect);
                }
            }
            else
            {
                for (int j = 0; j < Fans.Length; j++)
                {
                    CoreBoxV4Fan fan = Fans[j];
                     if (fan == null) continue;
                     if (fan.ID == extra)
                     {
                        fan.EffectInfo.CurrEffect = Extension_Enum.GetItem(effect);
                        break;
                     }
                }
            }
        }

        /// <summary>
        /// The new color goes into the current effect's detail, and SetEffect then stores that
        /// detail back under its effect value, replacing the entry with the same effect.
        /// </summary>
        public void EffectColorChange(String isRandom, String r,String g, String b, int extra)
        {
            if (extra == 0)
            {
                for (int i = 0; i < Fans.Length; i++)
                {
                    CoreBoxV4Fan fan = Fans[i];
                    if (fan == null) continue;
                    var detail = fan.EffectInfo.EffectDetail;
                    detail.CurRGB = new RGB(r.ToByte(), g.ToByte(), b.ToByte());
                    fan.EffectInfo.SetEffect(detail);
                }
            }
            else
            {
                for (int j = 0; j < Fans.Length; j++)
                {
                    CoreBoxV4Fan fan = Fans[j];
                     if (fan == null) continue;
                     if (fan.ID == extra)
                     {
                        var detail = fan.EffectInfo.EffectDetail;
                        detail.CurRGB = new RGB(r.ToByte(), g.ToByte(), b.ToByte());
                        fan.EffectInfo.SetEffect(detail);
                        break;
                     }
                }
            }
        }

        /// <summary>
        /// The speed is stored as given, with no check against MaxSpeed or SpeedStep, and only in
        /// the current effect's entry.
        /// </summary>
        public void EffectSpeedChange(int speed, int extra)
        {
            if (extra == 0)
            {
                for (int i = 0; i < Fans.Length; i++)
                {
                    CoreBoxV4Fan fan = Fans[i];
                    if (fan == null) continue;
                    var detail = fan.EffectInfo.EffectDetail;
                    detail.Speed = speed;
                    fan.EffectInfo.SetEffect(detail);
                }
            }
            else
            {
                for (int j = 0; j < Fans.Length; j++)
                {
                    CoreBoxV4Fan fan = Fans[j];
                     if (fan == null) continue;
                     if (fan.ID == extra)
                     {
                        var detail = fan.EffectInfo.EffectDetail;
                        detail.Speed = speed;
                        fan.EffectInfo.SetEffect(detail);
                        break;
                     }
                }
            }
        }

        /// <summary>
        /// Brightness is stored as given, only for the current effect; the other effects keep their
        /// own brightness.
        /// </summary>
        public void EffectBrightnessChange(int brightness, int extra)
        {
            if (extra == 0)
            {
                for (int i = 0; i < Fans.Length; i++)
                {
                    CoreBoxV4Fan fan = Fans[i];
                    if (fan == null) continue;
                    var detail = fan.EffectInfo.EffectDetail;
                    detail.Brightness = brightness;
                    fan.EffectInfo.SetEffect(detail);
                }
            }
            else
            {
                for (int j = 0; j < Fans.Length; j++)
                {
                    CoreBoxV4Fan fan = Fans[j];
                     if (fan == null) continue;
                     if (fan.ID == extra)
                     {
                        var detail = fan.EffectInfo.EffectDetail;
                        detail.Brightness = brightness;
                        fan.EffectInfo.SetEffect(detail);
                        break;
                     }
                }
            }
        }

        /// <summary>
        /// The direction is set whatever IsSupportDirection says for the current effect, and it is
        /// stored only in that effect's entry.
        /// </summary>
        public void EffectDirectionChange(DirectionType direction, int extra)
        {
            if (extra == 0)
            {
                for (int i = 0; i < Fans.Length; i++)
                {
                    CoreBoxV4Fan fan = Fans[i];
                    if (fan == null) continue;
                    var detail = fan.EffectInfo.EffectDetail;
                    detail.CurDirection = direction;
                    fan.EffectInfo.SetEffect(detail);
                }
            }
            else
            {
                for (int j = 0; j < Fans.Length; j++)
                {
                    CoreBoxV4Fan fan = Fans[j];
                     if (fan == null) continue;
                     if (fan.ID == extra)
                     {
                        var detail = fan.EffectInfo.EffectDetail;
                        detail.CurDirection = direction;
                        fan.EffectInfo.SetEffect(detail);
                        break;
                     }
                }
            }
        }
    }
}
