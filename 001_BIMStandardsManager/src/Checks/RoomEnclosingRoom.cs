/*
 * Finds rooms that enclose other rooms on the same level and phase, and records each enclosing
 * room with the rooms inside it. Run first maps floor plan views by a level-plus-phase key, then
 * groups the rooms by the same kind of key, so that each group can find a view in which to read
 * bounding boxes. Every ordered pair in a group must pass two tests to count: a bounding-box
 * containment test, then a point-in-boundary vote. The report and tree methods read the
 * BadElements list that Run fills. The enclosing option is saved to and read from XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using View = Autodesk.Revit.DB.View;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Checks
{
  [Check("Room Enclosing Room", "Energy Analysis")]
  class RoomEnclosingRoom : Check
  {
    #region Private Members

    /// <summary>
    /// Defaults to a plan-only test; Enclosing3D also requires the candidate's Z range to lie
    /// within the encloser's.
    /// </summary>
    private RoomEnclosingOptionEnum _enclosingOption = RoomEnclosingOptionEnum.Enclosing2D;
    /// <summary>
    /// Built by hashViews at the start of each Run and read by testRoomsForEnclosing; it is null
    /// until the first Run.
    /// </summary>
    private Hashtable _viewHash = null;

    #endregion Private Members

    #region Public Properties

    public RoomEnclosingOptionEnum EnclosingOption
    {
      get
      {
        return _enclosingOption;
      }
      set
      {
        _enclosingOption = value;
      }
    }

    #endregion Public Properties

    #region Constructor

    public RoomEnclosingRoom(string name, bool isCondition)
      : base(name, isCondition)
    {
      // The fail and pass templates hold tokens. ParseReport fills %NumBadRooms%, and the base
      // class handles the %CheckName%, %CheckResult% and %FilterSize% tokens.
      _filter = new RoomElementFilter();
      _resultsType = typeof(RoomEnclosingRoomResult);
      _outputMessageFail = string.Format(
          "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
          "<P>{0} %NumBadRooms% {1} %FilterSize% {2}</P>",
          CheckResources.String_ThereWere, CheckResources.String_OutOf,
          CheckResources.String_RoomsWhichEnclosedOtherRooms);
      _outputMessagePass = string.Format(
          "<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %FilterSize% {1}</P>",
          CheckResources.String_ThereWereNoRoomsOutOf, 
          CheckResources.String_RoomsCheckedWhichEnclosedOtherRooms);
      _detailWindowControl = typeof(Windows.CheckDetailControls.RoomEnclosingRoomDetails);
    }

    #endregion Constructor

    #region Public Override Methods

    public override void Run(CheckResult result)
    {
      RoomEnclosingRoomResult resultTyped = result as RoomEnclosingRoomResult;
      // A new list on each Run, so results from an earlier run are not kept.
      resultTyped.BadElements = new List<RoomEncloseResultStruct>();
      RoomElementFilter roomFilter = _filter as RoomElementFilter;
      List<Element> rooms = roomFilter.GetElements();
      List<View> views = result.Document.GetAllViews();
      // This must run before testRooms, because testRoomsForEnclosing calls ContainsKey on
      // _viewHash and would fail with a null reference if the map were not built.
      hashViews(views);

      // Returns lists of rooms keyed by level id plus phase id, so only rooms that share a key are
      // compared.
      Hashtable levelHash = SortRooms(rooms);
      testRooms(levelHash, resultTyped.BadElements);
      if (resultTyped.BadElements.Count == 0)
      {
        result.Status = CheckResult.StatusEnum.Passed;
      }
      else
      {
        result.Status = CheckResult.StatusEnum.Failed;
      }
    }

    public override List<ReportVariable> GetReportVariables()
    {
      List<ReportVariable> variables = base.GetReportVariables();
      variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value,
          CheckResources.String_NumberofRoomsContainingRooms, "%NumBadRooms%"));
      return variables;
    }

    public override void ParseReport(CheckResult result, ref string report)
    {
      RoomEnclosingRoomResult resultsTyped = result as RoomEnclosingRoomResult;

      if (report.Contains("%NumBadRooms%"))
      {
        // The count is the number of enclosing rooms, not the number of enclosed ones, because
        // addBadRoom keeps one entry per encloser.
        report = report.Replace("%NumBadRooms%", resultsTyped.BadElements.Count.ToString());
      }
    }

    public override void BuildItemTree(CheckResult result, TreeNode node)
    {
      RoomEnclosingRoomResult resultsTyped = result as RoomEnclosingRoomResult;
      if (resultsTyped == null)
        return;
      if (resultsTyped.BadElements != null)
      {
        foreach (RoomEncloseResultStruct bad in resultsTyped.BadElements)
        {
          // One parent node for each enclosing room, tagged with its integer id, and one child
          // node for each room it encloses.
          TreeNode tn = new TreeNode();
          tn.Text = bad.ToString() + @" : " + bad.Problem;
          tn.Tag = bad.Id;
          node.Nodes.Add(tn);
          foreach (Room room in bad.EnclosedRooms)
          {
            TreeNode tn2 = new TreeNode();
            tn2.Text = CommonResources.String_Room + @" " + room.Number + @": " + room.Name;
            tn2.Tag = room.Id.IntegerValue;
            tn.Nodes.Add(tn2);
          }
        }
      }
    }

    public override void Correct(CheckResult res)
    {
      throw new Exception(ExceptionResources.String_TheMethodOrOperationIsNotImplemented);
    }

    public override void ToXml(XmlElement parent)
    {
      base.ToXml(parent);
      // Writes the option under Details/EncloseOption as the enum member name, which FromXml reads
      // back.
      XmlElement detailsNode = parent.OwnerDocument.CreateElement(@"Details");
      parent.AppendChild(detailsNode);
      XmlNode encloseOption =
            parent.OwnerDocument.CreateElement(@"EncloseOption");
      detailsNode.AppendChild(encloseOption);
      encloseOption.InnerText = _enclosingOption.ToString();
    }

    public override void FromXml(XmlNode checkNode)
    {
      base.FromXml(checkNode);
      // Enum.Parse needs the member name that ToXml writes, and it throws if the text names no
      // member.
      XmlNode enclosingOptionNode = checkNode.SelectSingleNode(@"./Details/EncloseOption");
      _enclosingOption =
          (RoomEnclosingOptionEnum)Enum.Parse(typeof(RoomEnclosingOptionEnum),
          enclosingOptionNode.InnerText);
    }

    #endregion Public Override Methods

    #region Private Methods

    /// <summary>
    /// Compares each ordered pair in a level and phase group, with i as the candidate encloser
    /// and j as the candidate enclosed room.
    /// </summary>
    private void testRooms(Hashtable levelHash, List<RoomEncloseResultStruct> badRooms)
    {
      IDictionaryEnumerator hashIter = levelHash.GetEnumerator();
      while (hashIter.MoveNext())
      {
        List<Room> rooms = hashIter.Value as List<Room>;
        if (rooms != null)
        {
          for (int i = 0; i < rooms.Count; i++)
          {
            // Rooms that have no location or no boundary loops cannot give test points or
            // segments, so they are skipped on both sides of the pair.
            if ((rooms[i].Location == null)||(rooms[i].GetBoundarySegments(Helpers.OptionHelper.GetRoomSapceBoundaryOptions()).Count==0))
            {
              continue;
            }
            // Both orders of each pair are tested, so a room A inside B is found when i is B and j
            // is A.
            for (int j = 0; j < rooms.Count; j++)
            {
              if ((j == i) || (rooms[j].Location == null) || (rooms[j].GetBoundarySegments(Helpers.OptionHelper.GetRoomSapceBoundaryOptions()).Count == 0))
              {
                continue;
              }
              // The group key is passed on so that the views for this level and phase can be
              // looked up.
              bool byBoundingBox = testRoomsForEnclosing(rooms[i], rooms[j], (int)hashIter.Key);
              if (byBoundingBox)
              {
                // The cheaper bounding-box test runs first, and the boundary test runs only on
                // pairs that pass it.
                bool byIntersection = testRoomsByIntersection(rooms[i], rooms[j]);
                if (byIntersection)
                {
                  addBadRoom(rooms[i], rooms[j], badRooms);
                }
              }
            }
          }
        }
      }
    }

    private bool testRoomsForEnclosing(Room room1, Room room2, int viewHashKey)
    {
      List<View> views = null;
      // If no floor plan exists for this level and phase, there is no box to compare, so the pair
      // goes on to the intersection test.
      if (_viewHash.ContainsKey(viewHashKey))
      {
        views = _viewHash[viewHashKey] as List<View>;
      }
      if (views == null)
      {
        return true;
      }
      BoundingBoxXYZ box1 = null;
      BoundingBoxXYZ box2 = null;
      // The first view in which both rooms have a bounding box is the one used.
      foreach (View view in views)
      {
        box1 = room1.get_BoundingBox(view);
        box2 = room2.get_BoundingBox(view);
        if ((box1 != null) && (box2 != null))
        {
          break;
        }
      }
      if ((box1 == null) || (box2 == null))
      {
        return true;
      }

      // test only two dimensions.
      if (box1.Min.X <= box2.Min.X && box1.Max.X > box2.Max.X &&
          box1.Min.Y <= box2.Min.Y && box1.Max.Y > box2.Max.Y)
      {
        if (_enclosingOption == RoomEnclosingOptionEnum.Enclosing2D)
          return true;
        if (box1.Min.Z <= box2.Min.Z && box1.Max.Z >= box2.Max.Z)
        {
          return true;
        }

      }
      return false;
    }

    private bool testRoomsByIntersection(Room room1, Room room2)
    {
      // Up to three points of the candidate room are used: its location point, then the distinct
      // start points of its boundary segments.
      List<XYZ> points = getRoomTestPoints(room2, 3);
      IList<BoundarySegment> segments =
          room1.GetBoundarySegments(Helpers.OptionHelper.GetRoomSapceBoundaryOptions())[0];
      // Each ray ends at the encloser's location point, which is taken to lie inside it. A test
      // point inside the encloser crosses its boundary an even number of times (zero counts as
      // even), and a point outside crosses an odd number of times.
      XYZ p2 = (room1.Location as LocationPoint).Point;
      Autodesk.Revit.ApplicationServices.Application app =
          SessionManager.GetInstance().Application.Application;
      int inNum = 0;
      int outNum = 0;
      foreach (XYZ p in points)
      {
        Line line = Line.CreateBound(p, p2);
        int numIntersect = testNumberOfIntersections(line, segments);
        if (numIntersect % 2 == 0)
        {
          inNum++;
        }
        else
        {
          outNum++;
        }
      }
      // This is a majority vote. With three points, at least two must be inside. For example, 2
      // inside and 1 outside returns true.
      return inNum > outNum;
    }

    private static int testNumberOfIntersections(Line line, IList<BoundarySegment> segments)
    {
      int ret = 0;
      foreach (BoundarySegment segment in segments)
      {
        IntersectionResultArray results = null;
        SetComparisonResult comp =
            line.Intersect(segment.GetCurve(), out results);
        if (results != null)
        {
          // Adds up the intersection points from every segment, so a line that touches two
          // segments at a shared corner is counted twice.
          ret += results.Size;
        }
      }
      return ret;
    }

    private static List<XYZ> getRoomTestPoints(Room room, int numPoints)
    {
      List<XYZ> ret = new List<XYZ>();
      if (room.Location != null)
      {
        LocationPoint loc = room.Location as LocationPoint;
        if (loc != null)
        {
          ret.Add(loc.Point);
        }
      }
      IList<IList<BoundarySegment>> loops =
          room.GetBoundarySegments(Helpers.OptionHelper.GetRoomSapceBoundaryOptions());
      foreach (IList<BoundarySegment> loop in loops)
      {
        foreach (BoundarySegment segment in loop)
        {
          XYZ pt = segment.GetCurve().GetEndPoint(0);
          bool exists = false;
          // Start points that nearly equal a point already taken are skipped, so the location
          // point and repeated corners are not counted twice.
          foreach (XYZ existing in ret)
          {
            if (existing.IsAlmostEqualTo(pt))
            {
              exists = true;
              break;
            }
          }
          if (!exists)
          {
            ret.Add(pt);
          }
          if (ret.Count >= numPoints)
          {
            return ret;
          }
        }
      }
      // Throws when all loops are used up before numPoints distinct points are found, which stops
      // the whole Run.
      throw new ApplicationException(ExceptionResources.String_UnableToFineEnoughTestPointsForRoomId +
          room.Id.IntegerValue.ToString());
    }

    private static Hashtable SortRooms(List<Element> elements)
    {
      Hashtable hash = new Hashtable();
      foreach (Element ele in elements)
      {
        // Unplaced elements are
        //   associated with InvalidElementId.
        if (ele.LevelId != ElementId.InvalidElementId)
        {
          {
            Room room = ele as Room;
            if (room != null)
            {
              if (room.GetBoundarySegments(Helpers.OptionHelper.GetRoomSapceBoundaryOptions()).Count==0)
              {
                continue;
              }
              if (room.Location == null)
              {
                continue;
              }
              Parameter param = ele.get_Parameter(BuiltInParameter.ROOM_PHASE);
              if (param != null)
              {
                // The key is the sum of the two integer ids, which is the same scheme hashViews
                // uses, so the two maps line up. Rooms that have no phase parameter are left out
                // of every group.
                int levelAndPhaseHash = ele.LevelId.IntegerValue + param.AsElementId().IntegerValue;
                List<Room> rooms = null;
                if (!hash.ContainsKey(levelAndPhaseHash))
                {
                  rooms = new List<Room>();
                  hash.Add(levelAndPhaseHash, rooms);
                }
                else
                {
                  rooms = hash[levelAndPhaseHash] as List<Room>;
                }
                rooms.Add(ele as Room);
              }
            }
          }
        }
      }
      return hash;
    }

    private void hashViews(List<View> views)
    {
      _viewHash = new Hashtable();
      foreach (View view in views)
      {
        // Only floor plans that have an associated level are mapped, since the room bounding boxes
        // are read from plan views.
        if (view.ViewType == ViewType.FloorPlan && view.GenLevel != null)
        {
          Parameter param = view.get_Parameter(BuiltInParameter.VIEW_PHASE);
          if (param != null)
          {
            int levelAndPhaseHash =
                param.AsElementId().IntegerValue + view.GenLevel.Id.IntegerValue;
            List<View> viewsInHash = null;
            if (_viewHash.ContainsKey(levelAndPhaseHash))
            {
              viewsInHash = _viewHash[levelAndPhaseHash] as List<View>;
            }
            else
            {
              viewsInHash = new List<View>();
              _viewHash.Add(levelAndPhaseHash, viewsInHash);
            }
            viewsInHash.Add(view);
          }
        }
      }
    }

    /// <summary>
    /// Builds the same level-plus-phase key from Level and Phase objects, and returns null when no
    /// view matches.
    /// </summary>
    private List<View> getViewsFromHash(Level level, Phase phase)
    {
      if (_viewHash == null)
      {
        throw new NullReferenceException(ExceptionResources.String_TheViewHashIsNull);
      }
      int key = level.Id.IntegerValue + phase.Id.IntegerValue;
      if (_viewHash.ContainsKey(key))
      {
        return _viewHash[key] as List<View>;
      }
      return null;
    }

    private void addBadRoom(Room r, Room r2, List<RoomEncloseResultStruct> badRooms)
    {
      // Each enclosing room gets one entry. Later matches for the same encloser only add to its
      // EnclosedRooms list.
      int index = lookupBadRoom(r, badRooms);
      RoomEncloseResultStruct badroom;
      if (index >= 0)
      {
        badroom = badRooms[index];
      }
      else
      {
        badroom = new RoomEncloseResultStruct();
        badroom.Name = r.Name;
        badroom.Id = r.Id.IntegerValue;
        badroom.Number = r.Number;
        if (r.LevelId != ElementId.InvalidElementId)
        {
          // The level is shown by its element name, with a resource placeholder when the room has
          // no level.
          badroom.Level = r.Document.GetElement(r.LevelId).Name;
        }
        else
        {
          badroom.Level = CheckResources.String_QuestionMarks;
        }
        badroom.Problem = CheckResources.String_ARoomEnclosesAnotherRoom;
        badroom.EnclosedRooms = new List<Room>();
        badRooms.Add(badroom);
      }
      badroom.EnclosedRooms.Add(r2);
    }

    private static int lookupBadRoom(Room r, List<RoomEncloseResultStruct> badRooms)
    {
      // A linear search by integer element id that returns -1 when the room has no entry yet.
      for (int i = 0; i < badRooms.Count; i++)
      {
        if (badRooms[i].Id == r.Id.IntegerValue)
        {
          return i;
        }
      }
      return -1;
    }

    #endregion Private Methods

    #region Public Enum

    public enum RoomEnclosingOptionEnum
    {
      Enclosing2D,
      Enclosing3D
    }

    #endregion Public Enum
  }
}
