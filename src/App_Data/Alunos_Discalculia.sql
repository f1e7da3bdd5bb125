-- Schema of the Alunos_Discalculia database: the tables and columns that the controllers name.
CREATE TABLE App (
    appID NVARCHAR(50) NOT NULL PRIMARY KEY,
    name NVARCHAR(100)
);

CREATE TABLE App_Level (
    level_number INT NOT NULL,
    App_appID NVARCHAR(50) NOT NULL REFERENCES App (appID),
    PRIMARY KEY (level_number, App_appID)
);

CREATE TABLE App_Task (
    task INT NOT NULL,
    App_Level_level_number INT NOT NULL,
    App_appID NVARCHAR(50) NOT NULL,
    PRIMARY KEY (task, App_Level_level_number, App_appID),
    FOREIGN KEY (App_Level_level_number, App_appID) REFERENCES App_Level (level_number, App_appID)
);

CREATE TABLE Teacher (
    teacherID NVARCHAR(50) NOT NULL PRIMARY KEY
);

CREATE TABLE Expert (
    expertID NVARCHAR(50) NOT NULL PRIMARY KEY
);

CREATE TABLE Developer (
    developerID NVARCHAR(50) NOT NULL PRIMARY KEY
);

CREATE TABLE Class (
    classID NVARCHAR(50) NOT NULL PRIMARY KEY,
    scholarship_level INT,
    Teacher_teacherID NVARCHAR(50) REFERENCES Teacher (teacherID),
    Expert_expertID NVARCHAR(50) REFERENCES Expert (expertID)
);

CREATE TABLE Student (
    name NVARCHAR(50) NOT NULL,
    number NVARCHAR(50) NOT NULL,
    age INT,
    gender NVARCHAR(20),
    Class_classID NVARCHAR(50) REFERENCES Class (classID),
    PRIMARY KEY (name, number)
);

CREATE TABLE Student_scores_App_Level (
    Student_name NVARCHAR(50) NOT NULL,
    Student_number NVARCHAR(50) NOT NULL,
    App_appID NVARCHAR(50) NOT NULL,
    App_Level_level_number INT NOT NULL,
    score_date NVARCHAR(50),
    level_score INT,
    level_time INT,
    FOREIGN KEY (Student_name, Student_number) REFERENCES Student (name, number),
    FOREIGN KEY (App_Level_level_number, App_appID) REFERENCES App_Level (level_number, App_appID)
);

CREATE TABLE Student_scores_App_Task (
    Student_name NVARCHAR(50) NOT NULL,
    Student_number NVARCHAR(50) NOT NULL,
    App_appID NVARCHAR(50) NOT NULL,
    App_Level_level_number INT NOT NULL,
    App_Task_task INT NOT NULL,
    score_date NVARCHAR(50),
    task_score INT,
    task_time INT,
    FOREIGN KEY (Student_name, Student_number) REFERENCES Student (name, number),
    FOREIGN KEY (App_Task_task, App_Level_level_number, App_appID) REFERENCES App_Task (task, App_Level_level_number, App_appID)
);
