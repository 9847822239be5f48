/*
 * Builds, stores and applies a print-bed calibration for 3D-printing paths in RobotStudio.
 * CalibPointsList lays out a grid of probe points in millimetres, WriteCalibFile saves them as
 * numbered Nom lines, and listFromFile reads the Nom or Cal lines back. CalibratePoints finds the
 * grid cell around each print point and passes that cell's nominal and calibrated corners to
 * PointRecalculate, which shifts the point's height and tilt to follow the measured bed. Point
 * lists hold millimetres while frame math uses metres, so values are divided or multiplied by 1000
 * at each boundary. All methods but MaxDeviation catch exceptions, log them and return a fallback
 * value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using ABB.Robotics.Math;
using ABB.Robotics.RobotStudio;
using ABB.Robotics.RobotStudio.Stations;
using ABB.Robotics.RobotStudio.Environment;
using System.IO;
using System.Globalization;
using System.Reflection;

namespace RS_3DP
{
    /// <summary>
    /// Holds only static members; its settings live in public static fields, so any code can read
    /// or change them.
    /// </summary>
    class CalibrationTools
    {
        public static bool CalibratePrint = false;
        public static bool CalibAlign = false;
        public static bool CalibPath = false;
        public static int CalibXcount = 1;
        public static double CalibXstartPos;
        public static double CalibXlength = 0.01;
        public static int CalibYcount = 1;
        public static double CalibYstartPos;
        public static double CalibYlength = 0.01;
        public static double CalibZheightFullComp;
        public static double CalibZheightEndComp;

        /// <summary>
        /// CalibratePoints reads its file from these two values, joined with the platform directory
        /// separator.
        /// </summary>
        public static string CalibrationFilePath;
        public static string CalibrationFile;
        
        public static Color CalibNominalPointsColor;
        public static Color CalibratedPointsColor;
        public static int CalibPointsSize = 1;

        /// <summary>
        /// Returns a new list with one entry per input point, in the same order. An entry is a
        /// calibrated clone when a grid cell is found and the point's Z in metres is below
        /// compEndZ; otherwise it is an unchanged clone. Only Z is replaced, plus the rotations
        /// when AlignTargets is set; X and Y stay as given. On any exception the error is logged
        /// and the original list is returned instead of the partial result.
        /// </summary>
        public static List<Data3DP> CalibratePoints(List<Data3DP> listToCalibrate, double compFullZ, double compEndZ,
                                       bool AlignTargets, bool Calculate)
        {
            List<Data3DP> list3DPcalibPath = new List<Data3DP>();
            try
            {
                // The same file is read twice and the two lists are matched by index, so the nth
                // Cal line must belong to the nth Nom line.
                List<Data3DP> list3DPnom = listFromFile(CalibrationFilePath + Path.DirectorySeparatorChar + CalibrationFile, true);
                List<Data3DP> list3DPcal = listFromFile(CalibrationFilePath + Path.DirectorySeparatorChar + CalibrationFile, false);

                for (int i = 0; i < listToCalibrate.Count; i++)
                {
                    // Cloning leaves the caller's points untouched, because Z and the rotations
                    // are overwritten below.
                    Data3DP data3DP = Data3DP.Clone(listToCalibrate[i]);
                    bool bPointFound = false;
                    if (data3DP.Z / 1000 < compEndZ)
                    {
                        Vector3 pntPrint = new Vector3(data3DP.X / 1000, data3DP.Y / 1000, data3DP.Z / 1000);
                        // the object frame must be placed at 0 so dimensions and rotations are taken correctly
                        Matrix4 matPrintPoint =
                            Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.Matrix;
                        matPrintPoint.t.z = 0;
                        // The point's position in metres is applied in the work-object axes. The
                        // frame is then turned about its own z, y and x axes by RZ, RY and RX,
                        // which gives the print target's orientation.
                        matPrintPoint.TranslateLocal(pntPrint);
                        matPrintPoint.Rotate(matPrintPoint.Translation, matPrintPoint.UpperLeft.z, data3DP.RZ);
                        matPrintPoint.Rotate(matPrintPoint.Translation, matPrintPoint.UpperLeft.y, data3DP.RY);
                        matPrintPoint.Rotate(matPrintPoint.Translation, matPrintPoint.UpperLeft.x, data3DP.RX);
                        // pntPrint now holds the position that is used to locate the grid cell.
                        pntPrint = matPrintPoint.Translation;

                        // The cell lookup expects nominal points ordered column by column, with X
                        // outer and Y inner, as CalibPointsList builds them. j is the first point
                        // with X beyond the print point. Walking back from j-1, n is the highest
                        // point in that column with Y below the print point, n+1 is its upper
                        // neighbour, and m is the point with the same Y in the next column.
                        // Example: a grid at X 0, 10, 20 and Y 0, 10 mm with a print point at (5,
                        // 4) mm gives j=2, n=0, n+1=1 and m=2.
                        for (int j = 0; j < list3DPnom.Count; j++)
                        {
                            if (list3DPnom[j].X / 1000 > pntPrint.x)
                            {
                                for (int n = j - 1; n >= 0; n--)
                                {
                                    if (list3DPnom[n].Y / 1000 < pntPrint.y)
                                    {
                                        Vector3 pntNom_1 = new Vector3(list3DPnom[n].X / 1000, list3DPnom[n].Y / 1000,
                                                                                               list3DPnom[n].Z / 1000);
                                        Vector3 pntCal_1 = new Vector3(list3DPcal[n].X / 1000, list3DPcal[n].Y / 1000,
                                                                                               list3DPcal[n].Z / 1000);
                                        Vector3 pntNom_2 = new Vector3(list3DPnom[n + 1].X / 1000, list3DPnom[n + 1].Y / 1000,
                                                                                                   list3DPnom[n + 1].Z / 1000);
                                        Vector3 pntCal_2 = new Vector3(list3DPcal[n + 1].X / 1000, list3DPcal[n + 1].Y / 1000,
                                                                                                   list3DPcal[n + 1].Z / 1000);
                                        // m must share n's Y and lie at a larger X; the first such
                                        // match is the neighbour in the next column.
                                        for (int m = n + 1; m < list3DPnom.Count; m++)
                                        {
                                            if (list3DPnom[m].Y / 1000 == pntNom_1.y && list3DPnom[m].X / 1000 > pntNom_1.x)
                                            {
                                                Vector3 pntNom_3 = new Vector3(list3DPnom[m].X / 1000, list3DPnom[m].Y / 1000,
                                                                                                       list3DPnom[m].Z / 1000);
                                                Vector3 pntCal_3 = new Vector3(list3DPcal[m].X / 1000, list3DPcal[m].Y / 1000,
                                                                                                       list3DPcal[m].Z / 1000);
                                                // The corners are passed in the order corner, X
                                                // neighbour, Y neighbour, which matches
                                                // PointRecalculate's nomX_1, nomX_2 and nomY.
                                                matPrintPoint = PointRecalculate(matPrintPoint, pntNom_1, pntNom_3, pntNom_2,
                                                                                        pntCal_1, pntCal_3, pntCal_2,
                                                                                        compFullZ, compEndZ, i);
                                                // Only Z is taken from the corrected frame and
                                                // converted back to millimetres.
                                                data3DP.Z = matPrintPoint.Translation.z * 1000;
                                                // Expressing the corrected frame relative to the
                                                // active work object gives rotations in the axes in
                                                // which RX, RY and RZ were applied.
                                                Matrix4 matChangeTargetFrame = Station.ActiveStation.ActiveTask.ActiveWorkObject.ObjectFrame.Matrix.Inverse() * matPrintPoint;
                                                if (AlignTargets)
                                                {
                                                    data3DP.RX = matChangeTargetFrame.EulerZYX.x;
                                                    data3DP.RY = matChangeTargetFrame.EulerZYX.y;
                                                    data3DP.RZ = matChangeTargetFrame.EulerZYX.z;
                                                }
                                                list3DPcalibPath.Add(data3DP);
                                                bPointFound = true;
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                // Only the first column boundary past the point is tried. A point
                                // beyond the last column never enters this branch and stays
                                // uncorrected.
                                break;
                            }
                        }
                    }
                    // Points outside the grid, at or above compEndZ, or without a complete cell
                    // are kept as unchanged clones, so the output keeps one entry per input.
                    if (!bPointFound)
                    {
                        list3DPcalibPath.Add(data3DP);
                    }
                }

                return list3DPcalibPath;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                return listToCalibrate;
            }
        }

        /// <summary>
        /// Reads every line whose first three characters are Nom (when nominalPoints is true) or
        /// Cal. The three numbers between the brackets are parsed in invariant culture as X, Y and
        /// Z; for example, 'Nom_4 [10,0,0.25]' gives X=10, Y=0, Z=0.25. Other lines, such as the
        /// '!' header, are skipped. Any failure, such as a missing file, a line without '[' or one
        /// with fewer than three numbers, is logged and yields an empty list instead of the points
        /// read so far.
        /// </summary>
        public static List<Data3DP> listFromFile(string calibFile, bool nominalPoints)
        {
            List<Data3DP> list3DP = new List<Data3DP>();
            try
            {
                string pointName = "Cal"; // calibrated points names
                if (nominalPoints) pointName = "Nom"; // nominal points names
                using (StreamReader streamReader = new StreamReader(calibFile)) // the file must exist
                {
                    string lineContent;
                    while ((lineContent = streamReader.ReadLine()) != null)
                    {
                        if (lineContent.Length > 3 && lineContent.Substring(0, 3) == pointName)
                        {
                            Data3DP data3DP = new Data3DP();
                            string[] data;
                            int startPos = lineContent.IndexOf('[');
                            int length = lineContent.Length;
                            // Starting at '[' keeps the digits of the point name out of the
                            // numbers. Splitting on brackets and commas with empty entries removed
                            // leaves only the values; anything after the third value is ignored.
                            data = lineContent.Substring(startPos, length - startPos)
                                              .Split(new char[] { '[', ',', ']' }, StringSplitOptions.RemoveEmptyEntries);
                            data3DP.X = double.Parse(data[0], CultureInfo.InvariantCulture.NumberFormat);
                            data3DP.Y = double.Parse(data[1], CultureInfo.InvariantCulture.NumberFormat);
                            data3DP.Z = double.Parse(data[2], CultureInfo.InvariantCulture.NumberFormat);
                            list3DP.Add(data3DP);
                        }
                    }
                }
                return list3DP;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                return new List<Data3DP>();
            }
        }

        /// <summary>
        /// Turns each move instruction that has a to-point into a point. The robtarget's frame
        /// position is converted from metres to millimetres, Layer and LayerHeight are set to 1,
        /// and the rotations are not set. Other instructions are skipped, and on an exception the
        /// points gathered so far are returned.
        /// </summary>
        public static List<Data3DP> listFromPath(RsPathProcedure rsPath)
        {
            List<Data3DP> list3DP = new List<Data3DP>();
            try
            {
                for (int i = 0; i < rsPath.Instructions.Count; i++)
                {
                    RsInstruction rsInstruction = rsPath.Instructions[i];
                    if (rsInstruction is RsMoveInstruction)
                    {
                        RsMoveInstruction rsMoveInstr = (RsMoveInstruction)rsInstruction;
                        if (rsMoveInstr.GetToPointArgument() != null)
                        {
                            RsRobTarget rsTarget = rsMoveInstr.GetToRobTarget();
                            Data3DP data3DP = new Data3DP();
                            data3DP.Layer = 1;
                            data3DP.LayerHeight = 1;
                            data3DP.X = rsTarget.Frame.X * 1000;
                            data3DP.Y = rsTarget.Frame.Y * 1000;
                            data3DP.Z = rsTarget.Frame.Z * 1000;
                            list3DP.Add(data3DP);
                        }
                    }
                }
                return list3DP;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                return list3DP;
            }
        }

        /// <summary>
        /// Builds a countX by countY grid starting at (startX, startY) in metres. It returns
        /// millimetres rounded to five decimals, ordered X outer and Y inner, which is the order
        /// CalibratePoints relies on. The spacing is length/(count-1), so the last point reaches
        /// start+length; a count of 1 gives zero spacing and a count of 0 gives no points. Example:
        /// countX 3, lengthX 0.02 and startX 0.1 give X 100, 110 and 120 mm.
        /// </summary>
        public static List<Data3DP> CalibPointsList(int countX, double lengthX, int countY, double lengthY, double startX, double startY)
        {
            List<Data3DP> calibPointsList = new List<Data3DP>();
            try
            {
                for (int i = 0; i < countX; i++)
                {
                    for (int j = 0; j < countY; j++)
                    {
                        Data3DP data3DP = new Data3DP();
                        // creation of points for paint
                        data3DP.Layer = 1;
                        data3DP.LayerHeight = 1;
                        data3DP.X = Math.Round((startX + i * (countX > 1 ? lengthX / (countX - 1) : 0)) * 1000, 5);
                        data3DP.Y = Math.Round((startY + j * (countY > 1 ? lengthY / (countY - 1) : 0)) * 1000, 5);
                        // Process 1 is the value WriteCalibFile filters on, so every grid point
                        // gets written. Z is not set here.
                        data3DP.Process = 1;
                        calibPointsList.Add(data3DP);
                    }
                }
                return calibPointsList;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                return calibPointsList;
            }
        }

        /// <summary>
        /// Moves a print-point frame so that it follows the measured bed. The point is mapped into
        /// the nominal three-point frame and placed at the same local offset in the calibrated
        /// frame. That frame is then slid back along its own axes until its X and Y line up with
        /// the print point, which leaves only a height and tilt difference. These differences are
        /// applied to the print frame, scaled by a factor that is 1 up to compFullZ and falls
        /// linearly to 0 at compEndZ. On an exception matRet is returned in whatever state it had
        /// reached.
        /// </summary>
        private static Matrix4 PointRecalculate(Matrix4 matPrintPoint, Vector3 nomX_1, Vector3 nomX_2, Vector3 nomY,
                                                                       Vector3 calibX_1, Vector3 calibX_2, Vector3 calibY,
                                                                       double compFullZ, double compEndZ, int Count)
        {
            Matrix4 matRet = matPrintPoint;
            try
            {
                RsWorkObject activeRsWobj = (Project.ActiveProject as Station).ActiveTask.ActiveWorkObject;
                Matrix4 matRsWObj = activeRsWobj.UserFrame.GlobalMatrix;

                // Both frames are built from the same cell corners, one from the ideal positions
                // and one from the measured positions.
                Matrix4 matNominal = Matrix4.FromThreePoint(nomX_1, nomX_2, nomY);
                Matrix4 matCalibrated = Matrix4.FromThreePoint(calibX_1, calibX_2, calibY);

                // matChange is the print point expressed in the nominal frame. Adding its
                // translation to the calibrated frame lands on the matching spot of the measured
                // surface.
                Matrix4 matChange = matNominal.Inverse() * matPrintPoint;
                matCalibrated.TranslateLocal(matChange.Translation);
                // transformation for zeroing Z and Y rotation
                matChange = matPrintPoint;
                // Zeroing the Euler angles keeps only the print point's position, so the product
                // gives the calibrated spot's offset in axes without the print point's rotation.
                matChange.EulerZYX = new Vector3(0, 0, 0);
                matChange = matChange.Inverse() * matCalibrated;

                // rotAngle is the tilt of the calibrated z axis in the XZ plane. Dividing the X
                // offset by its cosine gives the distance along the tilted local x axis, so moving
                // back by that distance removes the X offset while staying on the calibrated
                // plane. Example: an offset of 0.002 m at a 60 degree tilt gives a 0.004 m move.
                double rotAngle = Math.Atan2(matCalibrated.UpperLeft.z.x, matCalibrated.UpperLeft.z.z);
                double ang = Globals.RadToDeg(rotAngle);
                double length = matChange.t.x / Math.Cos(rotAngle);
                matCalibrated.TranslateLocal(-length, 0, 0);

                // When x.x is positive, pi/2 minus atan2(x.x, x.y) is the heading of the frame's x
                // axis in the XY plane. Rotating about the frame's own z axis by its negative
                // turns x back onto X, so the Y step below is measured along the right axis.
                rotAngle = 1.5707963267948966 - Math.Atan2(matCalibrated.UpperLeft.x.x, matCalibrated.UpperLeft.x.y);
                ang = Globals.RadToDeg(rotAngle);
                matCalibrated.Rotate(matCalibrated.Translation, matCalibrated.UpperLeft.z, -rotAngle);

                // transformation for zeroing Z and X rotation
                matChange = matPrintPoint;
                matChange.EulerZYX = new Vector3(0, 0, 0);
                matChange = matChange.Inverse() * matCalibrated;
                // Works the same way as the X step: the tilt of z in the YZ plane turns the
                // remaining Y offset into a slide along local y.
                rotAngle = Math.Atan2(matCalibrated.UpperLeft.z.y, matCalibrated.UpperLeft.z.z);
                ang = Globals.RadToDeg(rotAngle);
                length = matChange.t.y / Math.Cos(rotAngle);
                matCalibrated.TranslateLocal(0, -length, 0);
                // adding missing Z
                double deltaZ = matCalibrated.t.z - matPrintPoint.t.z;
                double multK = 1;
                // Above compFullZ the correction fades linearly, so compEndZ must lie above
                // compFullZ. Example: compFullZ 0.002, compEndZ 0.010 and a point at z 0.006 give
                // multK = 1 - 0.004/0.008 = 0.5, so half of deltaZ is applied.
                if (matPrintPoint.t.z > compFullZ)
                {
                    multK = 1 - (matPrintPoint.t.z - compFullZ) / (compEndZ - compFullZ);
                    deltaZ *= multK;
                }

                // The height correction is applied along the print frame's own z axis.
                matRet.TranslateLocal(0, 0, deltaZ);
                // new transformation to recalculate rotation
                Matrix4 matChangeRot = matCalibrated.Inverse() * matRet;
                rotAngle = Math.Atan2(matChangeRot.UpperLeft.z.y, matChangeRot.UpperLeft.z.z) * multK;
                ang = Globals.RadToDeg(rotAngle);
                matRet.Rotate(matRet.Translation, matCalibrated.UpperLeft.x, rotAngle);
                rotAngle = Math.Atan2(matChangeRot.UpperLeft.z.x, matChangeRot.UpperLeft.z.z) * multK;
                ang = Globals.RadToDeg(rotAngle);
                matRet.Rotate(matRet.Translation, matCalibrated.UpperLeft.y, -rotAngle);
                Matrix4.RelativeMatrix(activeRsWobj.ObjectFrame.Matrix, matRet);
                return matRet;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                return matRet;
            }
        }

        /// <summary>
        /// Writes each Process 1 point as a 'Nom_k [x,y,z]' line, with k counting from 1, after a
        /// header of lines that start with '!'. The file is Calib3DP/CalibFile.3dp under
        /// Main3DP.OutDataFolderName, and any earlier file is replaced. Returns the number of
        /// points written, or on an exception the count reached so far. Only Nom lines are written;
        /// CalibratePoints also reads Cal lines in the same order.
        /// </summary>
        public static int WriteCalibFile(List<Data3DP> list3DPcalib)
        {
            int pointNo = 0;
            try
            {
                // Writing calibration file
                string calibrationFilePath;
                string relPath = Main3DP.OutDataFolderName;
                calibrationFilePath = Path.Combine(relPath, @"Calib3DP");
                // CreateDirectory does nothing if the folder already exists, so repeated runs
                // reuse it.
                Directory.CreateDirectory(calibrationFilePath);
                using StreamWriter calibrationFile = new StreamWriter(calibrationFilePath + @"//" + "CalibFile" + @".3dp", false);
                // Write header
                calibrationFile.WriteLine("!*****************************************************************************");
                calibrationFile.WriteLine("!*");
                calibrationFile.WriteLine("!* Print Bed Calibration");
                calibrationFile.WriteLine("!* Active workobject: " + Station.ActiveStation.ActiveTask.ActiveWorkObject.Name);
                calibrationFile.WriteLine("!*");
                FileVersionInfo FileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                calibrationFile.WriteLine(String.Format("!* Generated {0} by RobotStudio 3DP Add-In version {1}.", DateTime.Now, FileVersion.FileVersion));
                calibrationFile.WriteLine("!*");
                calibrationFile.WriteLine(String.Format("!* (c)Copyright {0} Example Industries", DateTime.Now.Year));
                calibrationFile.WriteLine("!*");
                calibrationFile.WriteLine("!* Any unauthorized use, reproduction, distribution,");
                calibrationFile.WriteLine("!* or disclosure to third parties is strictly forbidden.");
                calibrationFile.WriteLine("!* Example Industries reserves all rights regarding Intellectual Property Rights");
                calibrationFile.WriteLine("!*");
                calibrationFile.WriteLine("!****************************************************************************");

                for (int i = 0; i < list3DPcalib.Count; i++)
                {
                    // Points with any other Process value are skipped and use up no number, so k
                    // stays consecutive.
                    if (list3DPcalib[i].Process == 1)
                    {
                        pointNo++;
                        // writing only points for paint torch
                        string x = list3DPcalib[i].X.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                        string y = list3DPcalib[i].Y.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                        string z = list3DPcalib[i].Z.ToString(CultureInfo.CreateSpecificCulture("en-EN"));
                        calibrationFile.WriteLine(String.Format("Nom_{0} [{1},{2},{3}]", pointNo, x, y, z));
                    }
                }
                calibrationFile.Close();
                return pointNo;
            }
            catch (Exception ex)
            {
                Logger.AddMessage(new LogMessage(ex.Message, LogMessageSeverity.Error));
                return pointNo;
            }
        }

        /// <summary>
        /// Returns the signed Z difference, calibrated minus nominal, with the largest magnitude,
        /// in the lists' own units. Points are matched by index across the nominal list, so
        /// calibratedPoints needs at least as many entries. Ties keep the first difference, and an
        /// empty list gives 0. Example: differences of 0.3, -0.5 and 0.4 give -0.5.
        /// </summary>
        public static double MaxDeviation(List<Data3DP> nominalPoints , List<Data3DP> calibratedPoints)
        {
            double maxDeviation = 0;
            for (int i = 0; i < nominalPoints.Count; i++)
            {
                double nominalZ = nominalPoints[i].Z;
                double calibZ = calibratedPoints[i].Z;
                if (Math.Abs(calibZ - nominalZ) > Math.Abs(maxDeviation))
                {
                    maxDeviation = calibZ - nominalZ;
                }
            }
            return maxDeviation;
        }
    }

}
