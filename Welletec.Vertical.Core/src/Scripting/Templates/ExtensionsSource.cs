// Usings shared by every script class of the {Namespace} assembly.
global using System.Text;
global using Welletec.ComplexValues;
global using Welletec.Vertical;
global using Welletec.Vertical.Core;
