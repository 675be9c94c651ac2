/*
 * Reads finished-grade and existing-ground profiles from a drawing into exportable objects, and
 * builds new profiles on an alignment from imported OKSTRA point sets. On import, the public
 * AddProfileEntities walks the checked children of an imported alignment and matches each one by
 * name to a gradient or a horizontal line. It then hands that point set to one of two private
 * overloads. Each overload creates an empty layout profile and adds PVIs point by point, moving
 * the alignment's reference station and clamping stations as it goes. A failure on one point is
 * swallowed, so the rest of the set is still added.
 */
using AutoCAD.Extensions.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.DatabaseServices.Styles;
using Autodesk.Civil.Settings;
using CsvHelper;
using CsvHelper.Configuration;
using Oklabi.NET.Wrapper;
using OKSTRA.Model.Export;
using OKSTRA.Model.Import;
using System.Collections.Generic;
using System.Linq;

namespace OKSTRA.Model.CivilHelper
{
    public partial class ProfileHelper
    {
        /// <summary>
        /// Opens each id for read inside the caller's transaction and skips profiles whose type is
        /// neither FG nor EG. The list is sorted by name, so the order of profileIDs does not
        /// affect the result.
        /// </summary>
        public static List<ExportableProfile> Getprofiles(Transaction ta, ObjectIdCollection profileIDs)
        {
            var profileslist = new List<ExportableProfile>();

            foreach (ObjectId profileID in profileIDs)
            {
                Profile profile = (Profile)ta.GetObject(profileID, OpenMode.ForRead);
                if (profile.ProfileType == ProfileType.FG || profile.ProfileType == ProfileType.EG)
                {
                    ExportableProfile prof = new ExportableProfile((ObjectId<Profile>)profileID)
                    {
                        Name = profile.Name,
                        Description = profile.Description,
                        ProfileType = profile.ProfileType,
                        Geometry = GetGeometry(profile.PVIs),
                    };
                    profileslist.Add(prof);
                }

            }
            return profileslist.OrderBy(p => p.Name).ToList();
        }

        public static void AddProfileEntities(Transaction ta, ImportModel importModel, ImportObject exAlig, Achse OkAlingment, ObjectId alignmnetId)
        {
            // The layer comes from the drawing's ProfileEntitiesLinework object-layer setting and
            // is shared by every profile created in this loop; unchecked children produce no
            // profile.
            var HorizontalLinieLayer = importModel.civilDocument.Settings.DrawingSettings.ObjectLayerSettings.GetObjectLayerSetting(SettingsObjectLayerType.ProfileEntitiesLinework);
            foreach (var child in exAlig.ChildObjects)
            {
                if (child.IsChecked)
                {
                    // A child is first looked up among the alignment's gradients by matching
                    // Bezeichnung to its OkstraType; a match becomes an EG profile built from its
                    // Grad_Koor points.
                    var data = OkAlingment.hat_Gradiente.FirstOrDefault(p => p.Bezeichnung == (child.OkstraType));
                    if (data != null)
                    {
                        AddProfileEntities(ta, importModel, child, alignmnetId, HorizontalLinieLayer.LayerId, data.hat_Grad_Koor, data.Bezeichnung, ProfileType.EG);
                    }
                    else
                    {
                        // Without a gradient match, the horizontal lines are searched the same
                        // way, and the match becomes an FG profile built from its Hor_Koor points.
                        var data2 = OkAlingment.hat_Horizontlinie.FirstOrDefault(p => p.Bezeichnung == child.OkstraType);
                        AddProfileEntities(ta, importModel, child, alignmnetId, HorizontalLinieLayer.LayerId, data2.hat_Hor_Koor, data2.Bezeichnung, ProfileType.FG);
                    }
                }
            }

        }
        /// <summary>
        /// Builds one layout profile named Name from gradient points, using importObject.Style1 as
        /// the profile style and the drawing's first profile label set style.
        /// </summary>
        private static void AddProfileEntities(Transaction ta, ImportModel Model, ImportObject importObject, ObjectId AlignmentID, ObjectId LayerId, HashSet<Grad_Koor> ProfileEntities,string Name, ProfileType profileType)
        {
            var BaseProfileStyle = Model.civilDocument.Styles.LabelSetStyles.ProfileLabelSetStyles[0];
            // The alignment is opened for write because a negative point station can lower its
            // ReferencePointStation.
            Alignment alignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            ObjectId profileID = Profile.CreateByLayout(Name, AlignmentID, LayerId, importObject.Style1, BaseProfileStyle);

            Profile profile = (Profile)ta.GetObject(
                        profileID, OpenMode.ForWrite);
            try
            {
                foreach (var Point in ProfileEntities)
                {
                    // A negative station moves the alignment's reference station to that value.
                    // With several negative points, the smallest one wins.
                    if (Point.Station < 0 && Point.Station < alignment.ReferencePointStation)
                    {
                        alignment.ReferencePointStation = Point.Station;
                    }
                    try
                    {
                        // Points with a zero vertex radius become plain PVIs in this first pass; a
                        // negative radius matches neither pass and adds nothing.
                        if (Point.hat_Ausrundung.Scheitelradius == 0)
                        {
                            // Stations past the end are clamped and written back into the input
                            // point: with EndingStation 1200, a point at 1250 is added at 1200 and
                            // keeps 1200 afterwards.
                            if (Point.Station > alignment.EndingStation)
                            {
                                Point.Station = alignment.EndingStation;
                            }
                            profile.PVIs.AddPVI(Point.Station, Point.Hoehe);
                        }
                    }
                    catch
                    {

                    }
                }

                // Curved points go in a second pass, after every plain PVI is in place, each as a
                // PVI with an arc of its vertex radius.
                foreach (var Point in ProfileEntities)
                {
                    try
                    {
                        if (Point.hat_Ausrundung.Scheitelradius > 0)
                        {
                            profile.PVIs.AddPVIArc(Point.Station, Point.Hoehe, Point.hat_Ausrundung.Scheitelradius);
                        }
                    }
                    catch { }
                }
            }
            catch { }

        }
        /// <summary>
        /// Follows the gradient overload for horizontal-line points, which carry no radius, so
        /// every point becomes a plain PVI in a single pass.
        /// </summary>
        private static void AddProfileEntities(Transaction ta, ImportModel Model, ImportObject importObject, ObjectId AlignmentID, ObjectId LayerId, HashSet<Hor_Koor> ProfileEntities, string Name, ProfileType profileType)
        {
            var BaseProfileStyle = Model.civilDocument.Styles.LabelSetStyles.ProfileLabelSetStyles[0];
            Alignment alignment = (Alignment)ta.GetObject(AlignmentID, OpenMode.ForWrite);
            ObjectId profileID = Profile.CreateByLayout(Name, AlignmentID, LayerId, importObject.Style1, BaseProfileStyle);

            Profile profile = (Profile)ta.GetObject(
                        profileID, OpenMode.ForWrite);
            try
            {
                foreach (var Point in ProfileEntities)
                {
                    if (Point.Station<0 && Point.Station < alignment.ReferencePointStation)
                    {
                        alignment.ReferencePointStation = Point.Station;
                    }
                    try
                    {
                        if (Point.Station>alignment.EndingStation)
                        {
                            Point.Station = alignment.EndingStation;
                        }
                        profile.PVIs.AddPVI(Point.Station, Point.Hoehe);
                    }
                    catch
                    {

                    }
                }
            }
            catch { }

        }

    }
}
